/*
 * ObservableCollection whose five mutation overrides each run the base operation while holding one
 * private lock, so concurrent writers are serialized. The base operations raise their change
 * notifications inside that lock, on the writing thread. Reading and enumerating take no lock.
 */
using System;
using System.Collections.ObjectModel;

namespace SelfServiceMonitor.Infrastructure
{
    public class SynchronizedObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object _lock = new object();

        protected override void SetItem(int index, T item)
        {
            SafeAction(() => base.SetItem(index, item)); 
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            SafeAction(() => base.MoveItem(oldIndex, newIndex)); 
        }

        protected override void ClearItems()
        {
            SafeAction(() => base.ClearItems());
        }

        protected override void InsertItem(int index, T item)
        {
            SafeAction(() => base.InsertItem(index, item)); 
        }

        protected override void RemoveItem(int index)
        {
            SafeAction(() => base.RemoveItem(index)); 
        }

        /// <summary>
        /// One lock object guards every mutation. For example, an insert and a clear coming from
        /// two threads run one after the other, never interleaved.
        /// </summary>
        private void SafeAction(Action action)
        {
            lock (_lock)
            {
                action.Invoke();
            }
        }
    }
}

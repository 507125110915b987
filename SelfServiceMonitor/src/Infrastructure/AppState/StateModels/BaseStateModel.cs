/*
 * Holds a single value of T and reports every change to it. Set and both Update overloads go
 * through InnerUpdate. Under a lock, it runs the given actions on the current value in order, then
 * raises StateChangedEvent with the resulting state and action name. StateChanged offers the same
 * events as an observable that first replays the latest change.
 */
using System;
using System.Reactive.Linq;

namespace SelfServiceMonitor.Infrastructure.AppState.StateModels
{
    public class BaseStateModel<T> : IBaseStateModel<T> where T : new()
    {
        private T _state;
        private StateChangedEventArgs<T> _eventArgs;
        private readonly object _stateLock = new object();
        
        public BaseStateModel()
        {
            if (_state == null) {
                _state = new T();
            }
        }

        public BaseStateModel(T state)
        {
            _state = state;
        }

        public virtual T Get()
        {
            return _state;
        }

        public virtual void Set(T newState, string actionName = null)
        {
            // The action ignores its argument and swaps the stored reference; actions given to
            // Update receive a copy for value types such as bool, so only Set can change those.
            InnerUpdate(
                new Action<T>[] { (obj) => { _state = newState; } },
                actionName
            );
        }

        public virtual void Update(string actionName, params Action<T>[] actions)
        {
            InnerUpdate(actions, actionName);
        }

        public virtual void Update(params Action<T>[] actions)
        {
            InnerUpdate(actions);
        }

        public event EventHandler<StateChangedEventArgs<T>> StateChangedEvent;

        private void InnerUpdate(Action<T>[] actions, string actionName = null)
        {
            lock (_stateLock)
            {
                foreach (var action in actions)
                {
                    // Actions and event handlers run inside the lock, so concurrent updates are
                    // applied and announced one at a time; Get does not take the lock.
                    action.Invoke(_state);
                }
                _eventArgs = new StateChangedEventArgs<T>(_state, actionName);
                StateChangedEvent?.Invoke(this, _eventArgs);
            }
        }

        /// <summary>
        /// Each read builds a new observable whose first item is fixed at that moment: the last
        /// change, or the current state if nothing has changed yet. Publish and RefCount share one
        /// event subscription among that observable's subscribers and drop it when the last one
        /// leaves.
        /// </summary>
        public IObservable<StateChangedEventArgs<T>> StateChanged => Observable.FromEventPattern<EventHandler<StateChangedEventArgs<T>>, StateChangedEventArgs<T>>(
                h => StateChangedEvent += h,
                h => StateChangedEvent -= h)
            .Select(x => x.EventArgs)
            .StartWith(_eventArgs ?? new StateChangedEventArgs<T>(_state))
            .Publish()
            .RefCount();
    }
}

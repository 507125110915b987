/*
 * A collapsible group of PosUnitRow items with a string key, bindable as one group of a grouped
 * list. It enumerates its rows only while Open is true. Replacing List or setting Open raises a
 * Reset collection notification, so bound views re-enumerate and show or hide the rows. The
 * awaiting-control count is cached, so RefreshAwaitingControl must be called after row statuses
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Mobile.Xamarin.Infrastructure.AppColors;
using SelfServiceMonitor.Infrastructure;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelfServiceMonitor.Models
{
    public class PosUnitGroup : ObservableObject, INotifyCollectionChanged, IGrouping<string, PosUnitRow>
    {
        private List<PosUnitRow> _list;
        private bool _open;
        public string Key { get; }

        public List<PosUnitRow> List
        {
            get => _list;
            set
            {
                // Replacing the list raises Reset but no PropertyChanged for List; edits made
                // inside the existing list need InvokeCollectionChanged.
                _list = value;
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        
        public bool Open
        {
            get => _open;
            set
            {
                SetProperty(ref _open, value);
                // Reset is raised even when Open is set to the value it already had.
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Lanes of the group that wait for a control; refreshed by RefreshAwaitingControl.
        /// </summary>
        public int AwaitingControlCount { get; private set; }

        public bool HasAwaitingControl => AwaitingControlCount > 0;

        /// <summary>
        /// Each group builds its own red flag icon when it is constructed.
        /// </summary>
        public ImageSource FlagIcon { get; } = IconsFactory.CreateImageSource(IconsFactory.Flag, AppColors.Instance.IconRed);

        public PosUnitGroup(List<PosUnitRow> list, string key)
        {
            Key = key;
            List = list;
            // Groups start expanded; events raised during construction reach no subscribers.
            Open = true;
        }

        /// <summary>
        /// Tells bound lists that List changed in place.
        /// </summary>
        public void InvokeCollectionChanged()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(nameof(List));
        }

        public void RefreshAwaitingControl()
        {
            // Counts rows whose status is AwaitingControl, e.g. three rows with two awaiting give
            // 2, so HasAwaitingControl becomes true; this throws if List is null.
            AwaitingControlCount = List.Count(p => p.Status == PosUnitStatus.AwaitingControl);
            OnPropertyChanged(nameof(AwaitingControlCount));
            OnPropertyChanged(nameof(HasAwaitingControl));
        }

        public IEnumerator<PosUnitRow> GetEnumerator()
        {
            // A closed group enumerates as empty while keeping its Key, so only the header remains
            // visible.
            if (!Open) return Enumerable.Empty<PosUnitRow>().GetEnumerator();
            return List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}

// Stand-in for Xamarin.CommunityToolkit.ObjectModel.ObservableObject: a property-change notifying base.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Assigns and notifies only when the value changes; onChanged runs after the notification.</summary>
        protected virtual bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // Unlike the toolkit's SetProperty, this stub takes no onChanging or validateValue
            // callbacks.
            OnPropertyChanged(propertyName);
            onChanged?.Invoke();
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

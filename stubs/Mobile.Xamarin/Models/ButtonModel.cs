// Stand-in for the UI library's ButtonModel: an observable button view-model (text, image, command).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace Mobile.Xamarin.Models
{
    public class ButtonModel : INotifyPropertyChanged
    {
        private string _text;
        private ICommand _command;
        private ImageSource _imageSource;

        public event PropertyChangedEventHandler PropertyChanged;

        public ButtonModel(ICommand command)
        {
            _command = command;
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public virtual ICommand Command
        {
            get => _command;
            set => SetProperty(ref _command, value);
        }

        public ImageSource ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        /// <summary>Assigns and notifies only when the value changes; onChanged runs after the notification.</summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null, Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            onChanged?.Invoke();
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

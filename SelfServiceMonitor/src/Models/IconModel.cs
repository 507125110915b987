/*
 * A bindable model for an icon entry with text, a command and three colors. Every setter raises
 * PropertyChanged only when the value changes.
 */
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelfServiceMonitor.Models
{
    public class IconModel : ObservableObject
    {
        private Color _activeColor;
        private Color _inactiveColor;
        private Color _currentColor;
        private string _icon;
        private string _text;
        private ICommand _command;

        public virtual Color ActiveColor
        {
            get => _activeColor;
            set => SetProperty(ref _activeColor, value);
        }

        public virtual Color InactiveColor
        {
            get => _inactiveColor;
            set => SetProperty(ref _inactiveColor, value);
        }

        /// <summary>
        /// Stored on its own; nothing here switches CurrentColor between ActiveColor and
        /// InactiveColor.
        /// </summary>
        public virtual Color CurrentColor
        {
            get => _currentColor;
            set => SetProperty(ref _currentColor, value);
        }

        public virtual string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        public virtual string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }
        
        public ICommand Command
        {
            get => _command;
            set => SetProperty(ref _command, value);
        }
    }
}

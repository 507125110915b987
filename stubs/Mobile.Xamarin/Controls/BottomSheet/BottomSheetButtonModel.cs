// Stand-in for the UI library's BottomSheetButtonModel: one row of a bottom-sheet action list.
using System.Windows.Input;
using Mobile.Xamarin.Models;

namespace Mobile.Xamarin.Controls.BottomSheet
{
    public class BottomSheetButtonModel : ButtonModel
    {
        private bool _isBusy;
        private object _commandParameter;
        private string _textIcon;
        private string _textSecondary;

        public BottomSheetButtonModel(ICommand command) : base(command)
        {
        }

        public object CommandParameter { get => _commandParameter; set => SetProperty(ref _commandParameter, value); }

        /// <summary>Short text shown as a badge in place of an image.</summary>
        public string TextIcon
        {
            get => _textIcon;
            set => SetProperty(ref _textIcon, value, onChanged: () => OnPropertyChanged(nameof(HasIcon)));
        }

        public string TextSecondary { get => _textSecondary; set => SetProperty(ref _textSecondary, value); }

        /// <summary>Shows the row's loading indicator.</summary>
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }

        public bool HasIcon => ImageSource != null || !string.IsNullOrEmpty(TextIcon);

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(ImageSource))
                base.OnPropertyChanged(nameof(HasIcon));
        }
    }
}

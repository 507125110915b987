// Stand-in for the UI library's TextField: an entry with a validation state and error line, an
// optional accessory on the right, and "focus the next field on return".
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Mobile.Xamarin.Controls.TextField
{
    public class TextField : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TextField), null, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceholderProperty = Create<string>(nameof(Placeholder), null);
        public static readonly BindableProperty ErrorTextProperty = Create<string>(nameof(ErrorText), null);
        public static readonly BindableProperty IsValidProperty = Create(nameof(IsValid), true);
        public static readonly BindableProperty FocusNextProperty = Create(nameof(FocusNext), false);
        public static readonly BindableProperty InputBackgroundColorProperty = Create(nameof(InputBackgroundColor), Color.Default);
        public static readonly BindableProperty IsPasswordProperty = Create(nameof(IsPassword), false);
        public static readonly BindableProperty KeyboardProperty = Create(nameof(Keyboard), Keyboard.Default);
        public static readonly BindableProperty ClearButtonVisibilityProperty = Create(nameof(ClearButtonVisibility), ClearButtonVisibility.Never);
        public static readonly BindableProperty ReturnCommandProperty = Create<ICommand>(nameof(ReturnCommand), null);
        public static readonly BindableProperty RightContentProperty =
            BindableProperty.Create(nameof(RightContent), typeof(View), typeof(TextField), null,
                propertyChanged: (b, o, n) => ((TextField)b)._right.Content = (View)n);

        private readonly Entry _entry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly ContentView _right = new ContentView();
        private readonly Label _error = new Label { FontSize = 12, IsVisible = false };

        public TextField()
        {
            Bind(Entry.TextProperty, nameof(Text), BindingMode.TwoWay);
            Bind(Entry.PlaceholderProperty, nameof(Placeholder));
            Bind(Entry.IsPasswordProperty, nameof(IsPassword));
            Bind(Entry.KeyboardProperty, nameof(Keyboard));
            Bind(Entry.ClearButtonVisibilityProperty, nameof(ClearButtonVisibility));
            Bind(Entry.ReturnCommandProperty, nameof(ReturnCommand));
            Bind(BackgroundColorProperty, nameof(InputBackgroundColor));
            _error.SetBinding(Label.TextProperty, new Binding(nameof(ErrorText), source: this));
            _error.TextColor = Infrastructure.AppColors.AppColors.Instance?.InputError ?? Color.Red;
            _entry.Completed += (s, e) => FocusNextField();

            Content = new StackLayout
            {
                Spacing = 2,
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _entry, _right } },
                    _error
                }
            };
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }

        /// <summary>False shows the error line (when ErrorText is not empty).</summary>
        public bool IsValid { get => (bool)GetValue(IsValidProperty); set => SetValue(IsValidProperty, value); }

        /// <summary>True moves the focus to the next TextField of the same layout when return is pressed.</summary>
        public bool FocusNext { get => (bool)GetValue(FocusNextProperty); set => SetValue(FocusNextProperty, value); }
        public Color InputBackgroundColor { get => (Color)GetValue(InputBackgroundColorProperty); set => SetValue(InputBackgroundColorProperty, value); }
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public ClearButtonVisibility ClearButtonVisibility { get => (ClearButtonVisibility)GetValue(ClearButtonVisibilityProperty); set => SetValue(ClearButtonVisibilityProperty, value); }
        public ICommand ReturnCommand { get => (ICommand)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }
        public View RightContent { get => (View)GetValue(RightContentProperty); set => SetValue(RightContentProperty, value); }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(IsValid) || propertyName == nameof(ErrorText))
                _error.IsVisible = !IsValid && !string.IsNullOrEmpty(ErrorText);
        }

        private void FocusNextField()
        {
            if (!FocusNext || !(Parent is Layout<View> layout))
                return;
            var next = layout.Children.SkipWhile(c => c != this).Skip(1).OfType<TextField>().FirstOrDefault();
            next?._entry.Focus();
        }

        private void Bind(BindableProperty target, string path, BindingMode mode = BindingMode.OneWay)
            => _entry.SetBinding(target, new Binding(path, mode, source: this));

        private static BindableProperty Create<T>(string name, T defaultValue)
            => BindableProperty.Create(name, typeof(T), typeof(TextField), defaultValue);
    }
}

/*
 * A date entry control that wraps an inner Input element and exposes its settings as bindable
 * properties. It forwards Input's text, focus-loss and return actions to bound commands, and it
 * computes display values that the markup binds to: a placeholder with a required marker, and the
 * part of a mask placeholder that the typed text has not yet covered. The constructor creates the
 * internal commands, then builds the markup, then calls Init, which subscribes to Input's events
 * and asks for focus. Clear detaches those handlers again. Change notices for the computed values
 * are posted to the main thread rather than raised at once.
 */
using System.ComponentModel;
using System.Windows.Input;
using Mobile.Xamarin.Controls;
using Mobile.Xamarin.Infrastructure.AppColors;
using Xamarin.Forms;

namespace SelfServiceMonitor.Controls
{
    public partial class DateInputField
    {
        /// <summary>
        /// Two-way, so text typed into Input flows back to the bound source. Each change refreshes
        /// MaskPlaceholderInternal, whose result depends on the text length.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text),
                typeof(string),
                typeof(DateInputField),
                string.Empty,
                BindingMode.TwoWay,
                propertyChanged: TextPropertyChanged);

        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(DateInputField), null, BindingMode.OneWay);

        public static readonly BindableProperty TextChangeCommandProperty =
            BindableProperty.Create(nameof(TextChangeCommand), typeof(ICommand), typeof(DateInputField), null);

        public static readonly BindableProperty FocusOutCommandProperty =
            BindableProperty.Create(nameof(FocusOutCommand), typeof(ICommand), typeof(DateInputField), null);

        public static readonly BindableProperty FocusOutCommandParameterProperty =
            BindableProperty.Create(nameof(FocusOutCommandParameter), typeof(object), typeof(DateInputField), null);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(DateInputField), null, propertyChanged: PlaceholderPropertyChanged);

        /// <summary>
        /// Defaults to true and is two-way, so a bound source can read back a value set here, such
        /// as the reset that Clear performs.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(DateInputField), true, BindingMode.TwoWay);

        public static readonly BindableProperty IsRequiredProperty =
            BindableProperty.Create(nameof(IsRequired), typeof(bool), typeof(DateInputField), null);

        public static readonly BindableProperty FocusNextProperty =
            BindableProperty.Create(nameof(FocusNext), typeof(bool), typeof(DateInputField), null);

        public static readonly BindableProperty ReturnCommandProperty =
            BindableProperty.Create(nameof(ReturnCommand), typeof(ICommand), typeof(DateInputField), null);

        public static readonly BindableProperty ReturnCommandParameterProperty =
            BindableProperty.Create(nameof(ReturnCommandParameter), typeof(object), typeof(DateInputField), null);

        public static readonly BindableProperty MaskProperty =
            BindableProperty.Create(nameof(Mask), typeof(string), typeof(DateInputField), null);

        public static readonly BindableProperty MaskPlaceholderProperty =
            BindableProperty.Create(nameof(MaskPlaceholder), typeof(string), typeof(DateInputField), null,
                propertyChanged: MaskPlaceholderPropertyChanged);

        /// <summary>
        /// The default colour is read from AppColors.Instance once, when the bindable property is
        /// created, and is shared by every instance that does not set its own colour.
        /// </summary>
        public static readonly BindableProperty InputBackgroundColorProperty =
            BindableProperty.Create(nameof(InputBackgroundColor), typeof(Color), typeof(DateInputField), AppColors.Instance.InputBackground);

        public static readonly BindableProperty EntryFocusBehaviorTypeProperty =
            BindableProperty.Create(nameof(EntryFocusBehaviorType), typeof(EntryFocusBehaviorType), typeof(DateInputField), EntryFocusBehaviorType.Item);

        public static readonly BindableProperty KeepFocusProperty =
            BindableProperty.Create(nameof(KeepFocus), typeof(bool), typeof(DateInputField), null);

        #region Properties

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ICommand FocusOutCommand
        {
            get => (ICommand)GetValue(FocusOutCommandProperty);
            set => SetValue(FocusOutCommandProperty, value);
        }

        public object FocusOutCommandParameter
        {
            get => GetValue(FocusOutCommandParameterProperty);
            set => SetValue(FocusOutCommandParameterProperty, value);
        }

        public ICommand TextChangeCommand
        {
            get => (ICommand)GetValue(TextChangeCommandProperty);
            set => SetValue(TextChangeCommandProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public bool IsRequired
        {
            get => (bool)GetValue(IsRequiredProperty);
            set => SetValue(IsRequiredProperty, value);
        }

        public bool FocusNext
        {
            get => (bool)GetValue(FocusNextProperty);
            set => SetValue(FocusNextProperty, value);
        }

        public bool KeepFocus
        {
            get => (bool)GetValue(KeepFocusProperty);
            set => SetValue(KeepFocusProperty, value);
        }


        public ICommand ReturnCommand
        {
            get => (ICommand)GetValue(ReturnCommandProperty);
            set => SetValue(ReturnCommandProperty, value);
        }

        public object ReturnCommandParameter
        {
            get => GetValue(ReturnCommandParameterProperty);
            set => SetValue(ReturnCommandParameterProperty, value);
        }

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        public string MaskPlaceholder
        {
            get => (string)GetValue(MaskPlaceholderProperty);
            set => SetValue(MaskPlaceholderProperty, value);
        }

        public Color InputBackgroundColor
        {
            get => (Color)GetValue(InputBackgroundColorProperty);
            set => SetValue(InputBackgroundColorProperty, value);
        }

        public string ErrorText
        {
            get => (string)GetValue(ErrorTextProperty);
            set => SetValue(ErrorTextProperty, value);
        }

        public EntryFocusBehaviorType EntryFocusBehaviorType
        {
            get => (EntryFocusBehaviorType)GetValue(EntryFocusBehaviorTypeProperty);
            set => SetValue(EntryFocusBehaviorTypeProperty, value);
        }



        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)] public ICommand ReturnCommandInternal { get; }

        [EditorBrowsable(EditorBrowsableState.Never)] public ICommand InputFocusCommand { get; }

        /// <summary>
        /// Appends an asterisk when the field is required, for example a Placeholder of "Date"
        /// becomes "Date*". The value is refreshed only through PlaceholderPropertyChanged, so
        /// changing IsRequired alone raises no notice for it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string PlaceholderInternal => IsRequired ? $"{Placeholder}*" : Placeholder;

        /// <summary>
        /// The null-conditional check yields false while Input does not exist yet. The value is
        /// refreshed on focus, on loss of focus and when the mask placeholder changes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsMaskPlaceholderVisible => Input?.IsFocused == true && !string.IsNullOrEmpty(MaskPlaceholder);

        /// <summary>
        /// Shows only the part of the mask that is still to be typed. For example, with a mask
        /// placeholder of "DD.MM.YYYY" and a Text of "12.", three characters are removed and
        /// "MM.YYYY" remains. Null Text leaves the whole mask. Text as long as the mask, or longer,
        /// gives an empty string, and the length check keeps Remove from running past the end.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string MaskPlaceholderInternal =>
            string.IsNullOrEmpty(MaskPlaceholder)
            || MaskPlaceholder.Length < Text?.Length
                ? string.Empty
                : MaskPlaceholder.Remove(0, Text?.Length ?? 0);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ICommand ClearCommand { get; }

        public DateInputField()
        {
            // The commands are assigned before InitializeComponent because these get-only
            // properties never raise a change. A binding made earlier than the assignment would
            // keep a null command. ReturnCommand receives ReturnCommandParameter, or the control
            // itself when no parameter is set.
            ReturnCommandInternal = new Command(() =>
            {
                var parameter = ReturnCommandParameter ?? this;
                // A null ReturnCommand, or one whose CanExecute returns false, is skipped without
                // an error.
                if (ReturnCommand?.CanExecute(parameter) == true)
                    ReturnCommand.Execute(parameter);
            });
            // Setting Text to empty also refreshes the mask placeholder through
            // TextPropertyChanged. The focus request is queued, so it runs after the current
            // handler has returned.
            ClearCommand = new Command(() =>
            {
                Text = string.Empty;
                Device.BeginInvokeOnMainThread(InputFocus);
            });
            InputFocusCommand = new Command(InputFocus);

            InitializeComponent();
            Init();
        }

        public void InputFocus() => Input.Focus();

        /// <summary>
        /// Subscribes the three Input handlers. It runs once from the constructor, so calling it
        /// again without Clear first would attach each handler a second time and run every command
        /// twice per event.
        /// </summary>
        public void Init()
        {
            Input.TextChanged += Input_TextChanged;
            Input.Unfocused += Input_Unfocused;
            Input.Focused += Input_Focused;
            // Queued on the main thread, so the focus request runs only after the current work,
            // including the rest of the constructor, has finished.
            Device.BeginInvokeOnMainThread(InputFocus);
        }

        /// <summary>
        /// Resets validity and detaches the Input handlers. It does not empty Text. Until Init runs
        /// again, text and focus changes reach no command and do not refresh
        /// IsMaskPlaceholderVisible.
        /// </summary>
        public void Clear()
        {
            IsValid = true;
            Input.Focused -= Input_Focused;
            Input.Unfocused -= Input_Unfocused;
            Input.TextChanged -= Input_TextChanged;
        }

        private void Input_Focused(object sender, FocusEventArgs e)
        {
            NotifyPropertyChanges(nameof(IsMaskPlaceholderVisible));
        }

        private void Input_Unfocused(object sender, FocusEventArgs e)
        {
            // FocusOutCommand runs before the visibility refresh and before any focus is taken
            // back, so it sees the control in its unfocused state.
            if (FocusOutCommand?.CanExecute(FocusOutCommandParameter) == true)
                FocusOutCommand.Execute(FocusOutCommandParameter);

            NotifyPropertyChanges(nameof(IsMaskPlaceholderVisible));
            // With KeepFocus set, focus is requested again through the main-thread queue, after
            // this unfocus event has finished.
            if (KeepFocus) Device.BeginInvokeOnMainThread(InputFocus);
        }

        private void Input_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The command receives the new text from the event arguments, so it is passed the
            // edited value directly.
            if (TextChangeCommand?.CanExecute(e.NewTextValue) == true)
                TextChangeCommand.Execute(e.NewTextValue);
        }

        /// <summary>
        /// PlaceholderInternal has no bindable property of its own, so a change of Placeholder must
        /// announce it here.
        /// </summary>
        private static void PlaceholderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is DateInputField control)
                control.NotifyPropertyChanges(nameof(PlaceholderInternal));
        }

        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is DateInputField control)
                control.NotifyPropertyChanges(nameof(MaskPlaceholderInternal));
        }

        /// <summary>
        /// The mask placeholder affects both the remaining mask text and whether it is shown, so
        /// both names are raised together.
        /// </summary>
        private static void MaskPlaceholderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is DateInputField control)
                control.NotifyPropertyChanges(nameof(MaskPlaceholderInternal), nameof(IsMaskPlaceholderVisible));
        }

        private void NotifyPropertyChanges(params string[] properties)
        {
            // The notices are raised later, on the main thread, not during the call. Bindings
            // therefore read the computed values after the caller's own property changes are
            // complete.
            Device.BeginInvokeOnMainThread(() =>
            {
                foreach (var p in properties)
                    OnPropertyChanged(p);
            });
        }
    }
}

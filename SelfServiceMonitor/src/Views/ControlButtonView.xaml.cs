/*
 * A compiled-XAML content view exposing one bindable boolean that callers can set or bind.
 */
namespace SelfServiceMonitor.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ControlButtonView : global::Xamarin.Forms.ContentView {

        /// <summary>
        /// Registering it as a bindable property lets XAML bindings target it; it reads true until
        /// set.
        /// </summary>
        public static readonly BindableProperty IsSaleViewVisibleProperty = BindableProperty.Create(nameof(IsSaleViewVisible), typeof(bool), typeof(ControlButtonView), true);
        public bool IsSaleViewVisible
        {
            get => (bool)GetValue(IsSaleViewVisibleProperty);
            set => SetValue(IsSaleViewVisibleProperty, value);
        }

        public ControlButtonView() {
            // Loads the view's XAML-defined content; without this call the view stays empty.
            this.InitializeComponent();
        }
    }
}

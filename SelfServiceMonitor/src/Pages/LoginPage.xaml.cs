/*
 * Sets up the login page: tags it for UI automation, keeps iOS content inside the safe area, then
 * loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    public partial class LoginPage : global::Xamarin.Forms.ContentPage
    {
        public LoginPage()
        {
            // GetType() returns the runtime type, so a subclass would report its own name here.
            AutomationId = GetType().Name;
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            InitializeComponent();
        }
    }
}

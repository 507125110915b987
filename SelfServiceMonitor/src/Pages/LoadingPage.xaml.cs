/*
 * Popup overlay page whose back button is ignored while App.IsBusy is set.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : PopupPage
    {
        public LoadingPage()
        {
            AutomationId = GetType().Name;
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the popup stays open until IsBusy clears.
            if (App.IsBusy) return true;
            return base.OnBackButtonPressed();
        }
    }
}

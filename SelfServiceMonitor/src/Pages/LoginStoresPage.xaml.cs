/*
 * Handles the hardware back button for the store login page. When bound to its page model, a press
 * first dismisses any shown toast, otherwise asks about logging out, and never navigates back;
 * without that model it falls back to default behaviour.
 */
using AsyncAwaitBestPractices;
using SelfServiceMonitor.Converters;
using Mobile.Xamarin.Controls.PosPage;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using Xamarin.CommunityToolkit.ObjectModel;
using SelfServiceMonitor.Resources;
using Xamarin.CommunityToolkit.UI.Views;
using Mobile.Xamarin.Infrastructure.AppColors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginStoresPage : PosContentPage
    {
        public LoginStoresPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            var vm = BindingContext as LoginStoresPageModel;

            if (vm != null)
            {
                if (Toast != null )
                {
                    // The override must return synchronously, so hiding runs without being
                    // awaited.
                    HideToast().SafeFireAndForget();
                }
                else
                {
                    vm.AskLogoutCommand.Execute(null);
                }
                // Returning true consumes the press, so the page is not popped.
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}

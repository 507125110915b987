using IdentityModel.OidcClient.Browser;
using Rg.Plugins.Popup.Pages;
using SelfServiceMonitor.Infrastructure.PopupNavigationService;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginWebPage : PopupPage, IBrowser
    {
        /// <summary>
        /// Held only to pass to the web view's login.
        /// </summary>
        private string _cashierNo, _pin;

        public LoginWebPage(string cashierNo, string pin)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            _cashierNo = cashierNo;
            _pin = pin;
        }

        /// <summary>
        /// IBrowser hook for OidcClient: shows this popup, runs the login in the embedded web view,
        /// then closes it. The popup is closed even if LogIn throws or is cancelled.
        /// </summary>
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            // Popup push and pop touch the UI, so they are marshalled to the main thread; LogIn
            // itself is awaited from the caller's context.
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                await PopupNavigationService.Instance.PushAsync(this, true);
            });

            try
            {
                var result = await webView.LogIn(options, _cashierNo, _pin, cancellationToken);

                return result;
            }
            finally
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await PopupNavigationService.Instance.PopAsync(true);
                });
            }
        }
    }
}

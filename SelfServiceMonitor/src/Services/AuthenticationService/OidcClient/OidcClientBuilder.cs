using System.Threading.Tasks;
using FreshMvvm;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Microsoft.Extensions.Logging;
using SelfServiceMonitor.Pages;
using SelfServiceMonitorBackend.Client.LoginApi;
using Xamarin.Forms;

namespace SelfServiceMonitor.Services.AuthenticationService.OidcClient
{
    /// <summary>
    /// Builds the OIDC client for the chosen login and registers it in the container, where the
    /// backend's token handler takes it from. The default login runs in the platform browser
    /// (custom tab); the on-premises cashier login runs in the app's own web view page, which fills
    /// in the cashier number and PIN.
    /// </summary>
    public class OidcClientBuilder : IOidcClientBuilder
    {
        public const string ClientId = "SelfServiceMonitor";
        public const string Scope = "openid profile email offline_access";
        /// <summary>
        /// The app's scheme, caught by the platform's callback activity.
        /// </summary>
        public const string RedirectUri = "selfservicemonitor://logincallback";

        private readonly ILoginApiClient _loginApiClient;
        private readonly ILoggerFactory _loggerFactory;
        private string _tenantId;
        private string _cashierNo;
        private string _pin;

        public OidcClientBuilder(ILoginApiClient loginApiClient, ILoggerFactory loggerFactory)
        {
            _loginApiClient = loginApiClient;
            _loggerFactory = loggerFactory;
        }

        public async Task<IdentityModel.OidcClient.OidcClient> BuildAndRegister()
        {
            var loginUrl = _tenantId == null ? await _loginApiClient.GetLoginUrl() : await _loginApiClient.GetTenantLoginUrl(_tenantId);
            return BuildAndRegister(loginUrl);
        }

        public IdentityModel.OidcClient.OidcClient BuildAndRegister(string loginUrl)
        {
            var client = new IdentityModel.OidcClient.OidcClient(new OidcClientOptions
            {
                Authority = loginUrl,
                ClientId = ClientId,
                Scope = Scope,
                RedirectUri = RedirectUri,
                PostLogoutRedirectUri = RedirectUri,
                Browser = _tenantId == null ? DependencyService.Get<IBrowser>() : new LoginWebPage(_cashierNo, _pin),
                LoggerFactory = _loggerFactory
            });
            FreshIOC.Container.Register(client);
            return client;
        }

        public IOidcClientBuilder SetCashierCredentials(string cashierNo, string pin)
        {
            _cashierNo = cashierNo;
            _pin = pin;
            return this;
        }

        public IOidcClientBuilder UseOnPremLogin(string tenantId)
        {
            _tenantId = tenantId;
            return this;
        }

        public IOidcClientBuilder UseDefaultLogin()
        {
            _tenantId = null;
            _cashierNo = null;
            _pin = null;
            return this;
        }
    }
}

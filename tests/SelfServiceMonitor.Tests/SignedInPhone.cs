// What the phone tests share: the app's backend address pointed at the servers' stand-in started
// by the test, a sign-in done in code the way the sign-in pages leave it, and the app's hub
// connection closed before the stand-in goes.
using System;
using System.Threading;
using System.Threading.Tasks;
using FreshMvvm;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using SelfServiceMonitor.Infrastructure.SecureStorageService;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitor.Services.SurvellianceService;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using Xamarin.Forms;
using Xunit;

namespace SelfServiceMonitor.Tests
{
    internal sealed class TestBackend : IAppConfiguration
    {
        private readonly string _url;
        private readonly AppConfiguration _settings = new AppConfiguration();

        public TestBackend(string url) => _url = url;

        public string this[string index] => index.EndsWith(":BackendUrl") ? _url : _settings[index];
    }

    /// <summary>The e-mail user needs no password page: the browser only follows redirects.</summary>
    internal sealed class FollowRedirects : IBrowser
    {
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            using var http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { AllowAutoRedirect = false });
            var response = await http.GetAsync(options.StartUrl, cancellationToken);
            while (response.Headers.Location is { } location && !location.ToString().StartsWith(options.EndUrl))
                response = await http.GetAsync(new Uri(response.RequestMessage.RequestUri, location), cancellationToken);
            return new BrowserResult { ResultType = BrowserResultType.Success, Response = response.Headers.Location?.ToString() };
        }
    }

    internal static class SignedInPhone
    {
        /// <summary>
        /// Signs the started app in to store 42 as mia.berg with the stand-in's tokens and shows the
        /// main app stack; returns the access token.
        /// </summary>
        public static string SignIn(string url)
        {
            var container = FreshIOC.Container;
            container.Register<IAppConfiguration>(new TestBackend(url + "/"));
            var oidc = new OidcClient(new OidcClientOptions
            {
                Authority = url, ClientId = "SelfServiceMonitor", Scope = "openid profile email offline_access",
                RedirectUri = "selfservicemonitor://logincallback", Browser = new FollowRedirects()
            });
            var login = Task.Run(() => oidc.LoginAsync(new LoginRequest())).Result;
            Assert.False(login.IsError, login.Error);
            container.Register(oidc);
            var storage = container.Resolve<ISecureStorageService>();
            Task.Run(async () =>
            {
                await storage.SetAsync("access_token", login.AccessToken);
                await storage.SetAsync("refresh_token", login.RefreshToken);
            }).Wait();
            var appState = container.Resolve<IAppState>();
            appState.UserDetails.Set(new UserDetails { FirstName = "Mia", LastName = "Berg", Username = "mia.berg@example.com" });
            appState.CurrentStore.Set(new StoreInfo { StoreNo = 42, Name = "Harbour Street" });
            Assert.True(((App)Application.Current).InitializeAuthenticatedContext());
            Application.Current.MainPage = (Page)container.Resolve<IFreshNavigationService>(NavigationStacks.MainAppStack);
            return login.AccessToken;
        }

        /// <summary>The app's hub connection closes before its server goes, so no later phone hears of it.</summary>
        public static void StopHub()
        {
            try
            {
                Task.Run(() => FreshIOC.Container.Resolve<ISurvellianceServiceClient>().StopAsync()).Wait();
            }
            catch (Exception)
            {
                // Not signed in, or stopped already.
            }
        }
    }
}

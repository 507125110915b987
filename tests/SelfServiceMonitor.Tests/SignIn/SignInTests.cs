// Sign-in jobs (e-mail, store list, store QR, cashier number and PIN, cashier card, logout, token refresh,
// environment switch) typed on the phone host, with the app's backend address pointed at the servers'
// stand-in started on 127.0.0.1 for each test.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using FreshMvvm;
using HeadlessAndroid;
using Microsoft.AspNetCore.Builder;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.Authentication;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using SelfServiceMonitor.Infrastructure.SecureStorageService;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Services.AuthenticationService;
using SelfServiceMonitor.Services.AuthenticationService.OidcClient;
using SelfServiceMonitorBackend.Client.LoginApi;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using Xamarin.Forms;
using Xunit;

namespace SelfServiceMonitor.Tests.SignIn
{
    [Collection("Phone")]
    public sealed class SignInTests : IAsyncLifetime
    {
        private const string CashierButton = "tap You are logged in with the cashier ID";
        private const string StoreQr = "{\"StoreInfo\":{\"StoreNo\":42,\"Name\":\"Harbour Street\"},\"TenantId\":\"north\"}";
        private WebApplication _backend;
        private string _url;
        private Phone _phone;

        public Task InitializeAsync() => Task.CompletedTask;

        public async Task DisposeAsync()
        {
            SignedInPhone.StopHub();
            _phone?.Dispose();
            if (_backend != null)
                await _backend.DisposeAsync();
        }

        /// <summary>
        /// Starts the servers' stand-in and the phone; the app's backend address (its settings
        /// give 127.0.0.1:5180) is pointed at the stand-in, and the login stack is built again on it.
        /// </summary>
        private string Start(double accessTokenMinutes = 60)
        {
            _backend = global::Backend.Program.BuildApp(new[] { "--urls", "http://127.0.0.1:0", "--Backend:DataFile", "backend-data.json",
                "--Backend:AccessTokenMinutes", accessTokenMinutes.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            _backend.StartAsync().Wait();
            _url = _backend.Urls.First() + "/";
            _phone = new Phone(dataDirectory: Path.Combine(Path.GetTempPath(), "signin-tests-" + Guid.NewGuid()));
            Assert.Contains("== LoginPage", _phone.Start());
            var container = FreshIOC.Container;
            container.Register<IAppConfiguration>(new TestBackend(_url));
            container.Register<ILoginApiClient>(new LoginApiClient(new BackendHttpClient(container.Resolve<IAppConfiguration>(), Properties)));
            container.Register<IOidcClientBuilder, OidcClientBuilder>();
            container.Register<IAuthenticationService, AuthenticationService>();
            Application.Current.MainPage = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<LoginPageModel>(), NavigationStacks.LoginNavigationStack);
            return _phone.Execute("screen");
        }

        private string Do(params string[] lines) => lines.Select(_phone.Execute).ToList().Last();

        private static IApplicationProperties Properties => FreshIOC.Container.Resolve<IApplicationProperties>();

        private static string Stored(string key) => Task.Run(() => FreshIOC.Container.Resolve<ISecureStorageService>().GetAsync(key)).Result;

        [Fact]
        public void Email_sign_in_lists_the_permitted_stores_search_narrows_them_and_a_chosen_store_opens_the_main_stack()
        {
            Assert.Contains("[ Email ]", Start());

            var stores = Do("tap Email");
            Assert.Contains("== Selected store (LoginStoresPage)", stores);
            Assert.Contains("42 - Harbour Street | Mia Berg", stores);
            Assert.Contains("43 - Station Mall", stores);
            Assert.DoesNotContain("77", stores);
            Assert.False(string.IsNullOrEmpty(Stored(AuthenticationStorageKeys.RefreshTokenKey)));

            // The page has no search box; its page model's search is run as a box would run it.
            var storeList = (LoginStoresPageModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext;
            foreach (var (text, shown, hidden) in new[] { ("station", "Station Mall", "Harbour Street"), ("42", "Harbour Street", "Station Mall") })
            {
                storeList.SearchText = text;
                storeList.SearchCommand.Execute(null);
                var screen = _phone.Execute("screen");
                Assert.Contains(shown, screen);
                Assert.DoesNotContain(hidden, screen);
            }

            Assert.Contains("(SelfServiceMonitorPage)", Do("tap Harbour Street"));
            Assert.Equal(42, Properties.GetPropertyFromJson<StoreInfo>(ApplicationPropertyKeys.SelectedStore).StoreNo);

            // The store's set-up QR code carries the signed-in user's tenant.
            var storeQr = Task.Run(() => FreshIOC.Container.Resolve<IAuthenticationService>().GetStoreQrCode()).Result;
            Assert.Equal(("north", 42), (storeQr.TenantId, storeQr.StoreInfo.StoreNo));
        }

        [Fact]
        public void Store_qr_then_cashier_number_and_pin_show_field_and_server_errors_and_sign_in()
        {
            Start();
            Assert.Contains("(LoginScanPage)", Do(CashierButton));
            Assert.Contains("== Dialog: Action failed", Do("scan no store here"));
            Assert.DoesNotContain("Cashier number", Do("tap Cancel"));

            // The camera closed without a scan leaves the scan page open; a QR code it reads is used.
            Assert.Contains("(LoginScanPage)", Do(CashierButton, "tap Scan", "tap Close"));
            var login = Do("tap Scan", "scan " + StoreQr);
            Assert.Contains("Harbour Street", login);
            Assert.Contains("{ Cashier number:  }", login);
            Assert.Equal("north", Properties.GetProperty<string>(ApplicationPropertyKeys.TenantId));

            Assert.Equal(2, Do("tap Login").Split("This field cannot be empty.").Length - 1);
            Assert.Contains("- Wrong cashier number or PIN.", Do("type Cashier number 1001", "type Pin 9999", "tap Login"));
            Assert.Contains("(SelfServiceMonitorPage)", Do("type Pin 1234", "tap Login"));

            // A cashier's logout from the main page keeps the device's store (the monitor reports
            // its stopped connection, which is cancelled).
            Do("back", "tap Yes", "tap Cancel");
            Assert.Contains("Harbour Street", Do("screen"));
            Assert.IsType<LoginPageModel>(((NavigationPage)Application.Current.MainPage).RootPage.BindingContext);
            Assert.Null(Stored(AuthenticationStorageKeys.RefreshTokenKey));
            // Its "email" link signs in by e-mail.
            Assert.Contains("(LoginStoresPage)", Do("tap email"));
        }

        [Fact]
        public void Cashier_card_signs_in_and_a_card_without_a_pin_fails()
        {
            Start();
            Do(CashierButton, "scan " + StoreQr);
            Assert.Contains("== Dialog: Action failed", Do("scan 1002"));
            // The card by camera (the field's camera button): closing it is no failed card.
            Assert.Contains("{ Cashier number:  }", Do("tap Cancel", "tap \U000F0100", "tap Close"));
            Assert.Contains("(SelfServiceMonitorPage)", Do("tap \U000F0100", "scan 1002$$$2580"));
        }

        [Fact]
        public void Logout_from_the_store_list_forgets_the_sign_in_and_a_switched_environment_asks_for_a_restart()
        {
            Start();
            Do("tap Email");
            Assert.Contains("Are you sure you want to sign out?", Do("back"));
            Assert.Contains("== LoginPage", Do("tap Yes"));
            Assert.Null(Stored(AuthenticationStorageKeys.IdentityTokenKey));
            Assert.False(FreshIOC.Container.Resolve<IAuthenticationService>().IsUserLoggedIn());

            // Signed in again; the environment is switched while the app runs (no page of the app
            // writes it), so the login page asks for a restart when it appears.
            Assert.Contains("(LoginStoresPage)", Do("tap Email"));
            Properties.SetProperty(ApplicationPropertyKeys.CurrentEnvironment, Infrastructure.Environment.Test).Wait();
            Assert.Contains("The application will close shortly", Do("back", "tap Yes"));
            Do("tap Ok", "wait 1");
            Assert.True(AndroidSystem.AppKilled);
        }

        [Fact]
        public void Expired_access_token_is_refreshed_and_a_refused_refresh_returns_to_the_login_page()
        {
            Start(accessTokenMinutes: 0.02);
            Do("tap Email");
            var firstRefreshToken = Stored(AuthenticationStorageKeys.RefreshTokenKey);
            Thread.Sleep(1500);
            Assert.Contains("(SelfServiceMonitorPage)", Do("tap Harbour Street"));
            Assert.NotEqual(firstRefreshToken, Stored(AuthenticationStorageKeys.RefreshTokenKey));

            // The session is ended at the sign-in service, so the next refresh is refused: the next
            // backend call (the grid pulled to refresh) returns the app to the login page.
            using (var http = new HttpClient())
                http.GetAsync(_url + "connect/endsession?id_token_hint=" + Stored(AuthenticationStorageKeys.IdentityTokenKey)).Wait();
            Thread.Sleep(1500);
            Assert.Contains("== LoginPage", Do("pull"));
            Assert.False(FreshIOC.Container.Resolve<IAuthenticationService>().IsUserLoggedIn());
        }
    }
}

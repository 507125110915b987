// The Android head's jobs (scanner, push notifications, side menu, store set-up QR, crash capture, back
// press, window insets) driven on the phone host against the servers' stand-in, as a person does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AndroidHost;
using FreshMvvm;
using HeadlessAndroid;
using Microsoft.AspNetCore.Builder;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.Authentication;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Services.AuthenticationService;
using SelfServiceMonitor.Services.AuthenticationService.OidcClient;
using SelfServiceMonitor.Services.SurvellianceService;
using SelfServiceMonitorBackend.Client.LoginApi;
using Mobile.Xamarin.Interfaces;
using Xamarin.Forms;
using Xunit;
using Environment = System.Environment;

namespace SelfServiceMonitor.Tests.Droid
{
    [Collection("Phone")]
    public sealed partial class DroidTests : IAsyncLifetime, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        /// <summary>
        /// The store set-up QR code as text, in the same shape the set-up page shows, for the
        /// scanner test.
        /// </summary>
        private const string StoreQr = "{\"StoreInfo\":{\"StoreNo\":42,\"Name\":\"Harbour Street\"},\"TenantId\":\"north\"}";
        /// <summary>
        /// Holds one "METHOD /path status" line for each outgoing HTTP call. The diagnostic
        /// callbacks that fill it may come on any thread, so each access locks it.
        /// </summary>
        private readonly List<string> _http = new List<string>();
        private WebApplication _backend;
        private string _url;
        private IDisposable _listening;
        private Phone _phone;

        public async Task InitializeAsync()
        {
            // Subscribing before anything starts means every HttpClient call in the process during
            // the test is observed.
            _listening = DiagnosticListener.AllListeners.Subscribe(this);
            _backend = global::Backend.Program.BuildApp(new[] { "--urls", "http://127.0.0.1:0", "--Backend:DataFile", "backend-data.json" });
            await _backend.StartAsync();
            _url = _backend.Urls.First();
        }

        public async Task DisposeAsync()
        {
            // The app's hub connection closes before its server goes, so no later phone hears of it.
            try
            {
                await FreshIOC.Container.Resolve<ISurvellianceServiceClient>().StopAsync();
            }
            catch (Exception)
            {
                // Not signed in, or the hub was never started or is stopped already.
            }
            // Disposal runs in the reverse order of setup: the phone, then the diagnostic
            // subscription, then the backend.
            _phone?.Dispose();
            _listening.Dispose();
            await _backend.DisposeAsync();
        }

        private string Start(string folder = null)
        {
            // Each Start replaces any phone already running. Without a folder it uses a fresh temp
            // data folder, so no state carries over between starts.
            _phone?.Dispose();
            _phone = new Phone(dataDirectory: folder ?? Path.Combine(Path.GetTempPath(), "droid-tests-" + Guid.NewGuid()));
            var screen = _phone.Start();
            // A crash during start-up fails the test at once, with the exception as the message.
            Assert.True(AndroidSystem.CrashException == null, AndroidSystem.CrashException?.ToString());
            // The app's settings give 127.0.0.1:5180: its backend is pointed at this test's stand-in and the login stack built again on it.
            var container = FreshIOC.Container;
            container.Register<IAppConfiguration>(new TestBackend(_url + "/"));
            container.Register<ILoginApiClient>(new LoginApiClient(new BackendHttpClient(container.Resolve<IAppConfiguration>(), container.Resolve<IApplicationProperties>())));
            container.Register<IOidcClientBuilder, OidcClientBuilder>();
            container.Register<IAuthenticationService, AuthenticationService>();
            // The login page is rebuilt so that it resolves the replaced services rather than
            // those built at start-up.
            Application.Current.MainPage = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<LoginPageModel>(), NavigationStacks.LoginNavigationStack);
            return Do("screen");
        }

        /// <summary>
        /// Sends one command to the phone and returns the text the phone answers with.
        /// </summary>
        private string Do(string command) => _phone.Execute(command);

        /// <summary>
        /// Leaves the phone on the Self-Service Monitor page for store Harbour Street, and fails
        /// the test if sign-in goes any other way.
        /// </summary>
        private string SignedIn()
        {
            Start();
            Assert.Contains("Harbour Street", Do("tap Email"));
            var screen = Do("tap Harbour Street");
            Assert.Contains("== Self-Service Monitor", screen);
            return screen;
        }

        /// <summary>
        /// Posts a text command to the backend's lanes endpoint and blocks until the reply text
        /// arrives; the work runs on a pool thread through Task.Run.
        /// </summary>
        private string Lane(string command) =>
            Task.Run(() => new HttpClient().PostAsync(_url + "/lanes/command", new StringContent(command)).Result.Content.ReadAsStringAsync()).Result;

        private string[] Http(string method, string path)
        {
            // The method must lead the entry and the path may be any substring, so a path ending
            // in " 200" also checks the status, as with
            // "/api/NotificationHubAccess/connectionString 200".
            lock (_http) return _http.Where(h => h.StartsWith(method + " ") && h.Contains(path)).ToArray();
        }

        [Fact]
        public void Scanner_profile_scans_screen_off_and_camera_resume()
        {
            Start();
            // Start-up must create the scanner profile and record that the device has a hardware
            // scanner.
            Assert.Contains("SelfServiceMonitor", AndroidSystem.DataWedge.Profiles);
            Assert.True(FreshIOC.Container.Resolve<IAppState>().DeviceState.Get().HasScanner);

            Do("tap You are logged in with the cashier ID");
            var screen = Do("scan " + StoreQr);
            Assert.Contains("Harbour Street", screen);
            Assert.Contains("Cashier number", screen);

            Do("screen-off");
            // With the screen off, the hardware scanner is disabled and the scan is refused.
            Assert.StartsWith("! scanner is disabled", Do("scan 1001$$$1234"));

            // The camera reads the card and closes, which resumes the hardware scanner.
            Assert.Contains("== CameraScanPage", Do("tap 󰄀"));
            Assert.Contains("== Self-Service Monitor", Do("scan 1001$$$1234"));
            Assert.True(AndroidSystem.DataWedge.ScannerEnabled);

            // The store chosen by its QR code gets the push tag as a listed store does.
            Do("wait 0.5");
            Assert.Contains("[notification] Age control", Do("push {\"title\":\"Age control\",\"tag\":\"Store-42\"}"));
        }

        [Fact]
        public void Crash_is_logged_to_fatal_log_and_back_goes_through_popups_and_insets_pad_the_content()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var folder = Path.Combine(Path.GetTempPath(), "droid-tests-" + Guid.NewGuid());
            // As the host does: the app's personal folder is in its data folder.
            Environment.SetEnvironmentVariable("HOME", folder);
            // Fatal.log is read from this Documents folder further down.
            Directory.CreateDirectory(Path.Combine(folder, "Documents"));
            try
            {
                Start(folder);
                // The content view is padded at the top and bottom only, by the window insets.
                Assert.Equal((0, 63, 0, 126), AndroidSystem.TopActivity.FindViewById(Android.Resource.Id.Content).Padding);

                // A push whose request is null makes the listener fail on the main thread: logged, the app lives on.
                Do("tap Email");
                var screen = Do("push {\"data\":{\"SurveillanceRequest\":\"null\"}}");
                Assert.Contains("== Selected store", screen);
                Assert.Contains("NullReferenceException", File.ReadAllText(Path.Combine(folder, "Documents", "Fatal.log")));

                // An open loading indicator puts LoadingPage on the popup stack. The back press
                // must leave it in place and must not send the app to the background.
                var indicator = FreshIOC.Container.Resolve<ILoadingIndicatorService>().CreateLoadingIndicator();
                _phone.MaxWait = TimeSpan.FromSeconds(1);
                Do("wait 0.5");
                AndroidSystem.PressBack();
                Assert.True(AndroidSystem.InForeground);
                Assert.Contains(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack, p => p is Pages.LoadingPage);
                // Once the indicator is disposed, back reaches the page's own logout dialog.
                indicator.Dispose();
                Do("wait 0.5");
                Assert.Contains("== Dialog: Logout", Do("back"));
            }
            finally
            {
                // Restoring HOME even when the test fails keeps later tests from writing under
                // this test's folder.
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            // Only the HTTP handler's listener is followed, and only its HttpRequestOut events.
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, (name, _, _) => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> e)
        {
            // Only the Stop event is used, because it carries both the request and the response.
            if (e.Key != "System.Net.Http.HttpRequestOut.Stop")
                return;
            // The payload's type isn't public, so Request and Response are read by reflection; a
            // failed call has no response and leaves the status blank.
            var request = e.Value.GetType().GetProperty("Request")?.GetValue(e.Value) as HttpRequestMessage;
            var response = e.Value.GetType().GetProperty("Response")?.GetValue(e.Value) as HttpResponseMessage;
            lock (_http) _http.Add($"{request?.Method} {request?.RequestUri?.AbsolutePath} {(int?)response?.StatusCode}");
        }

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
    }
}

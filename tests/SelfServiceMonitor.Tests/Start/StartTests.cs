// The start as Android does it: the phone host launches 009's MainActivity, whose OnCreate
// registers the platform services and loads the App, which shows the login page.
using System;
using System.IO;
using AndroidHost;
using Firebase;
using FreshMvvm;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Services.AuthenticationService;
using SelfServiceMonitor.Services.AuthenticationService.OidcClient;
using SelfServiceMonitorBackend.Client.LoginApi;
using Xamarin.Forms;
using Xunit;

namespace SelfServiceMonitor.Tests.Start
{
    /// <summary>
    /// Puts the class in xUnit's "Phone" collection, whose tests never run in parallel with one
    /// another, since they share Application.Current and the FreshIOC container.
    /// </summary>
    [Collection("Phone")]
    public class StartTests
    {
        [Fact]
        public void MainActivity_starts_the_app_on_the_login_page_with_its_services_registered()
        {
            // A new temp directory named with a fresh GUID keeps this run from sharing a data
            // directory with earlier runs; `using` disposes the phone when the test ends.
            using var phone = new Phone(dataDirectory: Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid()));
            var screen = phone.Start();

            // Start returns the screen as text, so the login page is recognised by its heading and
            // the labels shown on it.
            Assert.Contains("== LoginPage", screen);
            Assert.Contains("[ Email ]", screen);
            Assert.Contains("[ You are logged in with the cashier ID ]", screen);
            Assert.IsType<App>(Application.Current);

            var container = FreshIOC.Container;
            // Three services are pinned to their concrete types; the rest only need to resolve to
            // something non-null.
            Assert.IsType<AppConfiguration>(container.Resolve<IAppConfiguration>());
            Assert.IsType<AuthenticationService>(container.Resolve<IAuthenticationService>());
            Assert.IsType<OidcClientBuilder>(container.Resolve<IOidcClientBuilder>());
            Assert.NotNull(container.Resolve<IAppState>());
            Assert.NotNull(container.Resolve<INotificationService>());
            Assert.NotNull(container.Resolve<ILoginApiClient>());
            Assert.NotNull(container.Resolve<IPushNotificationHubClient>());
            // DependencyService is Xamarin.Forms's own locator, separate from FreshIOC, so the
            // dialog service is checked there.
            Assert.NotNull(DependencyService.Get<IDismissableAlertDialogService>());
            // "EnvironmentSet" reached MainActivity, which started Firebase for that environment.
            Assert.Single(FirebaseApp.GetApps(null));
        }
    }
}

using System;
using System.Threading.Tasks;
using AsyncAwaitBestPractices;
using FreshMvvm;
using IdentityModel.OidcClient;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.Logging;
using Mobile.Xamarin.Infrastructure.AppColors;
using Mobile.Xamarin.Interfaces;
using Sentry.Extensibility;
using SelfServiceMonitor.Fakes;
using SelfServiceMonitor.Fakes.Clients;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppColors;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.Authentication;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using SelfServiceMonitor.Infrastructure.DeviceService;
using SelfServiceMonitor.Infrastructure.LoadingIndicatorService;
using SelfServiceMonitor.Infrastructure.LoggerService;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Infrastructure.SecureStorageService;
using SelfServiceMonitor.Infrastructure.Telemetry;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Services.AuthenticationService;
using SelfServiceMonitor.Services.AuthenticationService.OidcClient;
using SelfServiceMonitor.Services.AuthorizationService;
using SelfServiceMonitor.Services.CacheService;
using SelfServiceMonitor.Services.SaleHistoryService;
using SelfServiceMonitor.Services.SurveillanceService;
using SelfServiceMonitor.Services.SurvellianceService;
using SelfServiceMonitorBackend.Client.AuthorizationApi;
using SelfServiceMonitorBackend.Client.CachedControlsApi;
using SelfServiceMonitorBackend.Client.ConfigurationApi;
using SelfServiceMonitorBackend.Client.LoginApi;
using SelfServiceMonitorBackend.Client.NotificationHubAccessApi;
using SelfServiceMonitorBackend.Client.SalesHistoryApi;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using SurveillanceService.Client.Security;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Environment = SelfServiceMonitor.Infrastructure.Environment;

[assembly: ExportFont("Roboto-Regular.ttf", Alias = "Roboto")]
[assembly: ExportFont("Roboto-Bold.ttf", Alias = "RobotoBold")]
[assembly: ExportFont("Roboto-Medium.ttf", Alias = "RobotoMedium")]
[assembly: ExportFont("RobotoCondensed-Regular.ttf", Alias = "RobotoCondensed")]
[assembly: ExportFont("MaterialIcons-Regular.ttf", Alias = "MaterialIconsFont")]
[assembly: ExportFont("CustomIcons.ttf", Alias = "CustomIconsFont")]

namespace SelfServiceMonitor
{
    /// <summary>
    /// The app's composition root. It registers the services, starts telemetry, builds the
    /// navigation stacks and shows the sign-in page, or the main page when a stored sign-in is
    /// still valid. With tests set, the fakes in Fakes/ replace the sign-in and backend services
    /// and telemetry stays off.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        private readonly bool _tests;
        private readonly Environment _environment;
        private readonly Page _loginStack;
        /// <summary>
        /// Set by CreateMainAppStack, once the main page and the side menu are in the app.
        /// </summary>
        private Page _mainAppStack;

        /// <summary>
        /// True while any loading indicator is alive.
        /// </summary>
        public static bool IsBusy { get; set; }

        /// <summary>
        /// False between OnSleep and OnResume.
        /// </summary>
        public static bool IsInForeground { get; private set; } = true;

        public App(bool tests)
        {
            _tests = tests;
            // The styles bind the palette, so it is set before they load.
            AppColors.Instance = new DefaultAppTheme();
            InitializeComponent();

            RegisterServices();
            SentryTelemetry.InitializeSentry(tests);
            AppInsightsTelemetry.InitializeAppInsights(tests);

            var deviceService = FreshIOC.Container.Resolve<IScannerDeviceService>();
            MessagingCenter.Subscribe<string>(this, CustomEvents.HasScanner, sender => deviceService.SetDeviceState());
            // The screen turning off suspends the hardware scanner until it is resumed.
            MessagingCenter.Subscribe<string>(this, CustomEvents.ScreenLocked, sender => deviceService.SuspendScanner());

            // The environment is read once: a switch takes effect at the next start.
            var applicationProperties = FreshIOC.Container.Resolve<IApplicationProperties>();
            _environment = applicationProperties.GetProperty(ApplicationPropertyKeys.CurrentEnvironment, Environment.Prod);
            MessagingCenter.Send(Utils.Constants.App, CustomEvents.EnvironmentSet, _environment.ToString());

            _loginStack = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<LoginPageModel>(), NavigationStacks.LoginNavigationStack);
            MainPage = IsStoredSignInValid(applicationProperties) ? _mainAppStack : _loginStack;
        }

        private void RegisterServices()
        {
            var container = FreshIOC.Container;
            container.Register<ILoggerFactory>(new LoggerFactory());
            container.Register<IAppConfiguration, AppConfiguration>();
            container.Register<IApplicationProperties, ApplicationProperties>();
            container.Register<IAppState, AppState>();

            var appService = new AppService();
            container.Register<IAppService>(appService);
            container.Register<ICurrentAppService>(appService);

            var deviceService = new DeviceService(container.Resolve<IAppState>());
            container.Register<IScannerDeviceService>(deviceService);
            container.Register<IDeviceService>(deviceService);

            // The alert dialog comes from the platform head.
            var dismissableAlertDialogService = DependencyService.Get<IDismissableAlertDialogService>();
            if (dismissableAlertDialogService != null)
            {
                container.Register(dismissableAlertDialogService);
            }

            container.Register<INotificationService, NotificationService>();
            container.Register<ILoadingIndicatorService, LoadingIndicatorService>();
            container.Register<ILoggerService, MonitorAppLoggerService>();
            container.Register<ISentryEventProcessor, SentryMonitorAppEventProcessor>();
            container.Register<ITelemetryInitializer, MonitorAppTelemetryInitializer>();
            container.Register<ISaleHistoryService, SaleHistoryService>();
            // Sign-in needs the backend before any token exists.
            container.Register<ILoginApiClient>(new LoginApiClient(new BackendHttpClient(container.Resolve<IAppConfiguration>(), container.Resolve<IApplicationProperties>())));

            if (_tests)
            {
                container.Register<IAuthenticationService, FakeAuthenticationService>();
                container.Register<IAuthorizationService, FakeAuthorizationService>();
                container.Register<ISecureStorageService, MockXamarinSecureStorageService>();
            }
            else
            {
                container.Register<IAuthorizationService, AuthorizationService>();
                container.Register<ISecureStorageService, XamarinSecureStorageService>();
                container.Register<IOidcClientBuilder, OidcClientBuilder>();
                container.Register<IAuthenticationService, AuthenticationService>();
            }
        }

        /// <summary>
        /// A stored sign-in counts only with a stored store and a main page to show.
        /// </summary>
        private bool IsStoredSignInValid(IApplicationProperties applicationProperties)
        {
            var store = applicationProperties.GetPropertyFromJson<StoreInfo>(ApplicationPropertyKeys.SelectedStore);
            if (store == null || !FreshIOC.Container.Resolve<IAuthenticationService>().IsUserLoggedIn())
            {
                return false;
            }

            FreshIOC.Container.Resolve<IAppState>().CurrentStore.Set(store);
            return InitializeAuthenticatedContext() && _mainAppStack != null;
        }

        /// <summary>
        /// Registers the backend clients that need the signed-in user's token, one surveillance
        /// client for both its interfaces, and the store selection and main navigation stacks.
        /// False when any of it fails, for example when no sign-in client is registered.
        /// </summary>
        public bool InitializeAuthenticatedContext()
        {
            var container = FreshIOC.Container;
            try
            {
                if (_tests)
                {
                    container.Register<IAuthorizationApiClient, FakeAuthorizationApiClient>();
                    container.Register<ICachedControlsApiClient, FakeCachedControlsApiClient>();
                    container.Register<INotificationHubAccessApiClient, FakeNotificationHubAccessApiClient>();
                    container.Register<ISalesHistoryApiClient, FakeSalesHistoryApiClient>();
                    container.Register<ISurvellianceServiceClient, FakeSurveillanceService>();
                }
                else
                {
                    var httpClient = new BackendAuthenticatedHttpClient(
                        container.Resolve<IAppConfiguration>(),
                        container.Resolve<IApplicationProperties>(),
                        new BackendAuthenticationHandler(container.Resolve<OidcClient>(), container.Resolve<ISecureStorageService>()));
                    container.Register<IAuthorizationApiClient>(new AuthorizationApiClient(httpClient));
                    container.Register<ICachedControlsApiClient>(new CachedControlsApiClient(httpClient));
                    container.Register<IConfigurationApiClient>(new ConfigurationApiClient(httpClient));
                    container.Register<INotificationHubAccessApiClient>(new NotificationHubAccessApiClient(httpClient));
                    container.Register<ISalesHistoryApiClient>(new SalesHistoryApiClient(httpClient));
                    container.Register<ISignalRAccessClient>(new SignalRAccessClient(httpClient));
                    container.Register<ISignalREndpointProvider, ApplicationSignalREndpointProvider>();
                    // Built again, so that after a new sign-in it holds this sign-in's client.
                    container.Register<IAuthorizationService, AuthorizationService>();

                    var surveillanceServiceClient = container.Resolve<SurvellianceServiceClient>();
                    container.Register<ISurvellianceServiceClient>(surveillanceServiceClient);
                    container.Register<ISurveillanceServiceClient>(surveillanceServiceClient);

                    // The push hub registers through the signed-in backend client.
                    InitializePushNotifications().SafeFireAndForget();
                }

                container.Register<ISaleHistoryService, SaleHistoryService>();
                container.Register<ICacheService, CacheService>();
                new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<LoginStoresPageModel>(), NavigationStacks.StoreSelectNavigationStack);
                CreateMainAppStack();
                return true;
            }
            catch (Exception e)
            {
                container.Resolve<ILoggerFactory>().CreateLogger<App>().LogError(e, "The signed-in context could not be set up");
                return false;
            }
        }

        /// <summary>
        /// Builds the main navigation stack: the monitor page with the side menu.
        /// </summary>
        partial void CreateMainAppStack();

        /// <summary>
        /// Drops what InitializeAuthenticatedContext registered.
        /// </summary>
        public void RemoveAuthenticatedContext()
        {
            var container = FreshIOC.Container;
            container.Unregister<IAuthorizationApiClient>(string.Empty);
            container.Unregister<ICachedControlsApiClient>(string.Empty);
            container.Unregister<IConfigurationApiClient>(string.Empty);
            container.Unregister<INotificationHubAccessApiClient>(string.Empty);
            container.Unregister<ISalesHistoryApiClient>(string.Empty);
            container.Unregister<ISignalRAccessClient>(string.Empty);
            container.Unregister<ISignalREndpointProvider>(string.Empty);
            container.Unregister<ISurvellianceServiceClient>(string.Empty);
            container.Unregister<ISurveillanceServiceClient>(string.Empty);
            container.Unregister<IFreshNavigationService>(NavigationStacks.StoreSelectNavigationStack);
            container.Unregister<IFreshNavigationService>(NavigationStacks.MainAppStack);
            _mainAppStack = null;
        }

        /// <summary>
        /// The backend refused the token: back to the sign-in page without the signed-in context.
        /// </summary>
        public void SwitchToLoginPage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (MainPage == _loginStack)
                {
                    return;
                }

                RemoveAuthenticatedContext();
                MainPage = _loginStack;
            });
        }

        /// <summary>
        /// True when the environment was switched since the app started. The user is told that a
        /// restart is needed; on Android the app then closes.
        /// </summary>
        public bool AskForRestartIfNeeded()
        {
            var environment = FreshIOC.Container.Resolve<IApplicationProperties>().GetProperty(ApplicationPropertyKeys.CurrentEnvironment, Environment.Prod);
            if (environment == _environment)
            {
                return false;
            }

            AskForRestart(environment).SafeFireAndForget();
            return true;
        }

        /// <summary>
        /// Starts the push hub; a store already chosen (store QR, stored sign-in) gets its tag as a
        /// store picked from the list does, through "StoreChanged".
        /// </summary>
        private static async Task InitializePushNotifications()
        {
            await FreshIOC.Container.Resolve<IPushNotificationHubClient>().Init();
            var store = FreshIOC.Container.Resolve<IAppState>().CurrentStore.Get();
            if (store != null)
            {
                MessagingCenter.Send(Utils.Constants.App, CustomEvents.StoreChanged, store.StoreNo);
            }
        }

        private static async Task AskForRestart(Environment environment)
        {
            var notificationService = FreshIOC.Container.Resolve<INotificationService>();
            if (Device.RuntimePlatform == Device.iOS)
            {
                await notificationService.DisplayAlert(AppResources.SelfServiceMonitorTitle, string.Format(AppResources.SwitchEnvRestartAppModalTextNewIOS, environment), AppResources.Ok);
                return;
            }

            await notificationService.DisplayAlert(AppResources.SelfServiceMonitorTitle, AppResources.SwitchEnvRestartAppModalTextAndroid, AppResources.Ok);
            DependencyService.Get<ICloseApp>()?.CloseApp();
        }

        /// <summary>
        /// Returns the screen to its resting state: loading indicators are removed and the side
        /// menu is closed.
        /// </summary>
        public static Task RestoreScreenState()
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                FreshIOC.Container.Resolve<ILoadingIndicatorService>().RemoveAllLoadingIndicators();
                if (Current?.MainPage is FreshMasterDetailNavigationContainer mainAppStack)
                {
                    mainAppStack.IsPresented = false;
                }
            });
        }

        protected override void OnStart()
        {
            IsInForeground = true;
        }

        protected override void OnSleep()
        {
            IsInForeground = false;
        }

        protected override void OnResume()
        {
            IsInForeground = true;
        }
    }
}

/*
 * Main Android activity that sets up the app process before and after the shared Xamarin.Forms app
 * loads: crash handlers, dependency registrations, Firebase, DataWedge barcode-scanner broadcasts,
 * notification channel, status bar styling and window insets. OnCreate runs these steps in a fixed
 * order, and lifecycle overrides pair each receiver registration with its unregistration. Other
 * code sends MessagingCenter messages that drive Firebase setup and scanner suspend/resume.
 * Notification taps reach SetPushNotificationInfoFromIntent through OnCreate on a cold start and
 * through OnNewIntent when the single-top activity is already running, which stores the
 * correlation id in the shared app state.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android;

using AndroidX.Core.View;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Firebase;

using FFImageLoading.Forms.Platform;

using Microsoft.Extensions.Logging;

using Plugin.CurrentActivity;

using Rg.Plugins.Popup;

using SelfServiceMonitor.Droid.Infrastructure;
using SelfServiceMonitor.Droid.PushNotifications;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.DeviceService;
using SelfServiceMonitor.Infrastructure.ConfigurationService;
using SelfServiceMonitor.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using WindowsAzure.Messaging.NotificationHubs;

using FreshMvvm;

using Android.Util;

namespace SelfServiceMonitor.Droid
{
    [Activity(
        Icon = "@mipmap/EGIcon",
        Theme = "@style/MainTheme",
        MainLauncher = true,
        #region ConfigurationChanges
        ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize),
        #endregion
        LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Unspecified)]
    public class MainActivity : FormsAppCompatActivity
    {
        // Context.RECEIVER_EXPORTED
        private const ActivityFlags ReceiverExportedFlag = (ActivityFlags)2;

        /// <summary>
        /// Created once in OnCreate and kept until OnDestroy, so both calls work on the same
        /// receiver instance.
        /// </summary>
        private DataWedgeProfileCreator _dataWedgeProfileCreator;
        /// <summary>
        /// Created in OnCreate but registered only between OnResume and OnPause, so scan broadcasts
        /// are received only while the activity is in the foreground.
        /// </summary>
        private DataWedgeBroadcastReceiver _dataWedgeBroadcastReceiver;
        private ScreenOffBroadcastReceiver _screenOffBroadcastReceiver;

        /// <summary>
        /// Internal so other classes in the assembly can post on the channel that OnCreate creates.
        /// </summary>
        internal static readonly string CHANNEL_ID = "my_notification_channel";

        #region app start

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // needs to be first or it will miss crashes in initialization
            // ReSharper disable once RedundantDelegateCreation
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomainOnUnhandledException);
            // ReSharper disable once RedundantDelegateCreation
            TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(TaskSchedulerOnUnobservedTaskException);
            // Handles Java exceptions raised into managed code, which the two handlers above do
            // not see.
            AndroidEnvironment.UnhandledExceptionRaiser += UnhandledExceptionRaiser;

            // Registered before LoadApplication so the shared App can resolve these services as
            // soon as it starts.
            DependencyService.Register<ChromeCustomTabsBrowser>();
            DependencyService.Register<DismissableAlertDialogService>();

            // Also resolved later by InitFirebase to read the Firebase settings.
            FreshIOC.Container.Register<IAppConfiguration, AppConfiguration>();
            FreshIOC.Container.Register<IPushNotificationHubClient, AndroidPushNotificationHubClient>();
            FreshIOC.Container.Register<IHttpMessageHandlerFactory, AndroidHttpMessageHandlerFactory>();

            // Both layout resources are set before base.OnCreate so the Forms activity uses them
            // when it builds its tab bar and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            // Screen Rotation does not work with ConfigChanged or Bitmaps are wiped out(Forms)
            base.OnCreate(savedInstanceState);

            // Necessary for Google Firebase Service
            StartFirebaseOnAndroid();

            // Init datawedge Receiver for set it up the Profile
            _dataWedgeProfileCreator = new DataWedgeProfileCreator();
            // The result action matches the reply to the GET_PROFILES_LIST request sent below.
            var dataWedgeProfileFilter = new IntentFilter();
            dataWedgeProfileFilter.AddAction("com.symbol.datawedge.api.RESULT_ACTION");
            dataWedgeProfileFilter.AddCategory("android.intent.category.DEFAULT");
            if (Build.VERSION.SdkInt >= BuildVersionCodes.UpsideDownCake)
            {
                // Android 14 and higher with RECEIVER_EXPORTED flag
                RegisterReceiver(_dataWedgeProfileCreator, dataWedgeProfileFilter, ReceiverExportedFlag);
            }
            else
            {
                // Android 13 and lower without flags parameter
                RegisterReceiver(_dataWedgeProfileCreator, dataWedgeProfileFilter);
            }

            // Sent only after the profile receiver is registered, so the reply broadcast cannot
            // arrive before anything is listening for it.
            DataWedgeUtilities.SendDataWedgeIntentWithExtra("com.symbol.datawedge.api.ACTION", "com.symbol.datawedge.api.GET_PROFILES_LIST", "");

            // Not registered here; OnResume registers it each time the activity becomes visible.
            _dataWedgeBroadcastReceiver = new DataWedgeBroadcastReceiver();

            // Listen onto the screen turn off to suspend the scanner until manually resumed
            _screenOffBroadcastReceiver = new ScreenOffBroadcastReceiver();
            // The system sends ActionScreenOff when the display turns off; the receiver reacts to
            // it as the comment above describes.
            var screenOffFilter = new IntentFilter(Intent.ActionScreenOff);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.UpsideDownCake)
            {
                RegisterReceiver(_screenOffBroadcastReceiver, screenOffFilter, ReceiverExportedFlag);   // Android 14+: Requires flags parameter
            }
            else
            {
                RegisterReceiver(_screenOffBroadcastReceiver, screenOffFilter);   // Android 13 and earlier
            }

            // Popup must be initialised before Forms.Init and LoadApplication so popup pages can
            // be shown.
            Popup.Init(this);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            // Forms flags take effect only when set before Forms.Init, which enables the
            // experimental SwipeView here.
            Forms.SetFlags(new[]
            {
                "SwipeView_Experimental"
            });

            Forms.Init(this, savedInstanceState);
            global::Android.Glide.Forms.Init(this);
            // Initialises the FFImageLoading renderer for CachedImage views in Forms pages.
            CachedImageRenderer.Init(true);

            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            // Lets plugins look up the current activity without being handed it.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            // Send a message to disable auto Scanning when a camera scanner is initialized and vice versa
            MessagingCenter.Subscribe<DeviceService>(this, "SuspendScanner", sender =>
            {
                // The handler ignores the sender and only relays the request to DataWedge as a
                // broadcast intent.
                DataWedgeUtilities.SendDataWedgeIntentWithExtra(Constants.dwction, Constants.dwScannerInputPlugin, Constants.dwSuspendScanner);
            });

            MessagingCenter.Subscribe<DeviceService>(this, "ResumeScanner", sender =>
            {
                DataWedgeUtilities.SendDataWedgeIntentWithExtra(Constants.dwction, Constants.dwScannerInputPlugin, Constants.dwResumeScanner);
            });

            // Sets AzureListener as the Notification Hubs listener, so it handles incoming
            // messages.
            NotificationHub.SetListener(new AzureListener());        
            // AzureListener posts on this channel; from Android 8 a notification on a channel that
            // was never created is dropped.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationManager.FromContext(this)?.CreateNotificationChannel(new NotificationChannel(CHANNEL_ID, "Surveillance requests", NotificationImportance.High));
            }

            // Window flags and status bar colours are set before the Forms content loads; inset
            // handling is attached afterwards because it looks up the content view.
            ConfigureWindowInsets();
            LoadApplication(new App(false));
            ApplyWindowInsets();

            // Cold start from a notification tap: the action and the collapse_key extra must both
            // match, otherwise the intent is ignored.
            if (Intent != null && Intent.Action == Constants.entryPointAction && Intent.GetStringExtra("collapse_key") == Constants.packageName)
            {
                SetPushNotificationInfoFromIntent(Intent);
            }
        }

        #endregion

        #region GoogleFirebase

        public void StartFirebaseOnAndroid()
        {
            // Firebase setup is deferred until another part of the app publishes "EnvironmentSet"
            // with the environment name, because the keys to read depend on it.
            MessagingCenter.Subscribe<string, string>(this,
                "EnvironmentSet",
                InitFirebase);
        }

        /// <summary>
        /// Builds Firebase options from configuration keys prefixed by the environment, e.g. env
        /// "Test" reads "Test:FirebaseConnection:project_id".
        /// </summary>
        private void InitFirebase(string sender, string env)
        {
            var configuration = FreshIOC.Container.Resolve<IAppConfiguration>();
            var apps = FirebaseApp.GetApps(this);
            // Initialises only when no FirebaseApp exists yet, so a repeated "EnvironmentSet"
            // message does not initialise Firebase a second time.
            if (apps.Count == 0)
            {
                var options = new FirebaseOptions.Builder()
                    .SetApplicationId(configuration[$"{env}:FirebaseConnection:mobilesdk_app_id"])
                    .SetApiKey(configuration[$"{env}:FirebaseConnection:current_key"])
                    .SetGcmSenderId(configuration[$"{env}:FirebaseConnection:project_number"])
                    .SetProjectId(configuration[$"{env}:FirebaseConnection:project_id"])
                    .Build();
                FirebaseApp.InitializeApp(this, options);
            } 
        }

        #endregion

        #region Android lifecycle

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwards the result to Xamarin.Essentials so its pending permission requests
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        [Obsolete]
        public override void OnBackPressed()
        {
            // The popup plugin gets the back press first; the default activity back behaviour is
            // passed as the callback.
            Popup.SendBackPressed(() => base.OnBackPressed());
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Register receiver when visible
            var dataWedgeBrodcastFilter = new IntentFilter(Constants.dwactionSelfServiceMonitorA);
            // Registered on every resume and unregistered on every pause, so the receiver is
            // registered at most once at a time.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.UpsideDownCake)
            {
                // Android 14 and higher with RECEIVER_EXPORTED flag
                RegisterReceiver(_dataWedgeBroadcastReceiver, dataWedgeBrodcastFilter, ReceiverExportedFlag);
            }
            else
            {
                // Android 13 and lower without flags parameter
                RegisterReceiver(_dataWedgeBroadcastReceiver, dataWedgeBrodcastFilter);
            }
            // Lets Xamarin.Essentials update its state when the activity returns to the
            // foreground.
            Xamarin.Essentials.Platform.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Unregister when apps goes to the background
            UnregisterReceiver(_dataWedgeBroadcastReceiver);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Unregister all receivers and listeners
            UnregisterReceiver(_dataWedgeProfileCreator);
            // Both receivers were registered in OnCreate, so they are unregistered only when the
            // activity is destroyed.
            UnregisterReceiver(_screenOffBroadcastReceiver);

            MessagingCenter.Unsubscribe<DeviceService>(this, "SuspendScanner");
            MessagingCenter.Unsubscribe<DeviceService>(this, "ResumeScanner");

            MessagingCenter.Unsubscribe<string, string>(this, "EnvironmentSet");
            // Removes any "StoreChanged" subscription this activity holds.
            MessagingCenter.Unsubscribe<string, int>(this, "StoreChanged");
        }

        /// <summary>
        /// Eintrittspunkt für geöffnete Push-Benachrichtigungen
        /// </summary>
        /// <param name="intent"></param>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // Same check as the cold-start path in OnCreate; with SingleTop launch mode a tap
            // while the activity is on top arrives here instead of starting a new instance.
            if (intent.Action == Constants.entryPointAction && intent.GetStringExtra("collapse_key") == Constants.packageName)
            {
                SetPushNotificationInfoFromIntent(intent);
            }
        }

        #endregion

        #region AppLogic
        private void SetPushNotificationInfoFromIntent(Intent intent)
        {
            // The extra key "corellationId" is read exactly as written; when the extra is absent
            // the stored CorrelationId is null.
            var correlationId = intent.GetStringExtra("corellationId");
            var appState = FreshIOC.Container.Resolve<IAppState>();

            // Stores a new PushNotificationInfo each time, so the value from the latest tapped
            // notification replaces the earlier one.
            appState?.PushNotificationInfo.Set(new PushNotificationInfo {
                CorrelationId = correlationId
            });
        }
        #endregion


        #region ExceptionLogging

        private static void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            // Logs unobserved task exceptions the same way as the other handlers.
            LogException(unobservedTaskExceptionEventArgs.Exception, nameof(TaskSchedulerOnUnobservedTaskException));
        }

        private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // ExceptionObject can be a non-Exception object, in which case the cast yields null
            // and null is logged.
            var ex = unhandledExceptionEventArgs.ExceptionObject as Exception;
            LogException(ex, nameof(CurrentDomainOnUnhandledException));
        }

        private static void UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs raiseThrowableEventArgs)
        {
            // Marks the Java exception as handled so the runtime does not propagate it further.
            raiseThrowableEventArgs.Handled = true;
            LogException(raiseThrowableEventArgs.Exception, nameof(UnhandledExceptionRaiser));
        }

        /// <summary>
        /// Shared by all three crash handlers; console, telemetry and file logging run in that
        /// order.
        /// </summary>
        internal static void LogException(Exception exception, string source)
        {
            // Logging runs in one try block, so a failure in telemetry (for example an
            // unresolvable ILoggerFactory) also skips the file log, and no exception escapes.
            try
            {
                Console.WriteLine($"App - {source} - An exception occurred: {exception}");
                LogExceptionToTelemetry(exception, source);
                LogExceptionToFile(exception, source);
            }
            catch
            {
                // ignored
                // best effort, we already have a crash 
            }
        }

        internal static void LogExceptionToTelemetry(Exception exception, string source)
        {
            // Resolves the logger factory from the container on every call instead of holding a
            // logger.
            var loggerFactory = FreshIOC.Container.Resolve<ILoggerFactory>();
            var logger = loggerFactory.CreateLogger(nameof(MainActivity));
            logger.LogError(exception, "{Source}: An exception occurred", source);
        }

        internal static void LogExceptionToFile(Exception exception, string source)
        {
            // Wrapping the exception puts the source name into its text as the outer exception
            // message.
            var creationOfTheErrorToLogInFile = new Exception(source, exception);
            // ReSharper disable once JoinDeclarationAndInitializer
            var externalStorageFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // ReSharper disable once JoinDeclarationAndInitializer
            var errorFilePath = Path.Combine(externalStorageFolder, "Fatal.log");
            // ReSharper disable once JoinDeclarationAndInitializer
            var errorMessage = $"Time: {DateTime.Now}\r\nError: Unhandled Exception\r\n{creationOfTheErrorToLogInFile}";
            // WriteAllText replaces the file, so Fatal.log holds only the latest crash report.
            File.WriteAllText(errorFilePath, errorMessage);
            // The same text also goes to the Android log under the tag "Crash Report".
            Log.Error("Crash Report", errorMessage);
        }

        /// <summary>
        /// Calls to this method are compiled only in DEBUG builds; it reads back the Fatal.log
        /// written by LogExceptionToFile.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void DisplayCrashReport()
        {
            var externalStorageFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // ReSharper disable once JoinDeclarationAndInitializer
            var errorFilePath = Path.Combine(externalStorageFolder, "Fatal.log");
            if (!File.Exists(errorFilePath))
            {
                return;
            }

            // ReSharper disable once JoinDeclarationAndInitializer
            var errorMessage = File.ReadAllText(errorFilePath);
            // "Clear" deletes the log so the report does not appear again; "Close" leaves the file
            // in place.
            new AlertDialog.Builder(this)
                .SetPositiveButton("Clear", (sender, args) => { File.Delete(errorFilePath); })
                .SetNegativeButton("Close", (sender, args) => { })
                .SetMessage(errorMessage)
                .SetTitle("Crash Report")
                .Show();
        }

        #endregion

        /// <summary>
        /// Implement Full Screen Mode
        /// </summary>
        private void ConfigureWindowInsets()
        {
            // Reverse this window.SetFlags = hide fullscreen mode
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            // Translucent bars are cleared so the status bar colour set below is drawn.
            Window.ClearFlags(WindowManagerFlags.TranslucentStatus | WindowManagerFlags.TranslucentNavigation);

            // On Android 10 and higher the colour follows the current day/night mode; older
            // versions always get the green colour.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                // Use isDarkTheme to validate
                bool isDarkTheme = (Resources.Configuration.UiMode & UiMode.NightMask) == UiMode.NightYes;
                
                // The night bits of the UI mode are masked out and compared with NightYes, so an
                // undefined night mode counts as light.
                if (isDarkTheme)
                {
                    Window.SetStatusBarColor(Android.Graphics.Color.Rgb(37, 37, 37)); // Camarones Grey PRIMARY_GREY
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                    {
                        // Assigning replaces the visibility flags and clears LightStatusBar,
                        // keeping light status bar icons on the dark colour.
                        Window.DecorView.SystemUiVisibility = (StatusBarVisibility) SystemUiFlags.Visible;
                    }
                }
                else
                {
                    Window.SetStatusBarColor(Android.Graphics.Color.Rgb(255, 255, 255)); // White
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                    {
                        // LightStatusBar switches the status bar icons to dark so they stay
                        // visible on white.
                        Window.DecorView.SystemUiVisibility = (StatusBarVisibility) SystemUiFlags.LightStatusBar;
                    }
                }
            }
            else
            {
                Window.SetStatusBarColor(Android.Graphics.Color.Rgb(85, 141, 105));  // Camarones Green Variant 2
            }
            // react to showing and hiding of status bar, hide (or show) nav bar at same time
            if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
            {
                // From Android 11 the content draws behind the system bars; WindowInsetsListener
                // then handles the insets.
                Window.SetDecorFitsSystemWindows(false);
            } 
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                // Older versions get the same edge-to-edge layout through flags, added with |= so
                // the flags set above are kept.
                Window.DecorView.SystemUiVisibility |= (StatusBarVisibility)(SystemUiFlags.LayoutFullscreen | SystemUiFlags.LayoutHideNavigation | SystemUiFlags.LayoutStable);
            }
        }

        private void ApplyWindowInsets()
        {
            // Looked up after LoadApplication so the content view that holds the Forms pages
            // exists.
            var rootView = FindViewById(global::Android.Resource.Id.Content);
            if (rootView != null)
            {
                ViewCompat.SetOnApplyWindowInsetsListener(rootView, new WindowInsetsListener());
                // Requests an inset pass right away so the listener runs without waiting for a
                // later layout change.
                ViewCompat.RequestApplyInsets(rootView);
            }
        }
    }
}

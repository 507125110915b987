// Stands for the Android parts of the plugins 009 starts: Firebase, Azure Notification Hubs
// (WindowsAzure.Messaging.NotificationHubs), Plugin.CurrentActivity, glidex (Android.Glide), FFImageLoading's
// renderer, ZXing.Net.Mobile's Android platform, Rg.Plugins.Popup's Android Popup and Xamarin.Essentials.Platform.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using HeadlessAndroid;

namespace Firebase
{
    public class FirebaseOptions : Java.Lang.Object
    {
        public string ApplicationId { get; private set; }
        public string ApiKey { get; private set; }
        public string GcmSenderId { get; private set; }
        public string ProjectId { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly FirebaseOptions _o = new FirebaseOptions();

            public Builder SetApplicationId(string applicationId) { _o.ApplicationId = applicationId; return this; }
            public Builder SetApiKey(string apiKey) { _o.ApiKey = apiKey; return this; }
            public Builder SetGcmSenderId(string gcmSenderId) { _o.GcmSenderId = gcmSenderId; return this; }
            public Builder SetProjectId(string projectId) { _o.ProjectId = projectId; return this; }

            /// <summary>Throws, as Firebase does, when the application id or api key is missing.</summary>
            public FirebaseOptions Build()
            {
                if (string.IsNullOrEmpty(_o.ApplicationId))
                    throw new Java.Lang.IllegalArgumentException("ApplicationId must be set.");
                if (string.IsNullOrEmpty(_o.ApiKey))
                    throw new Java.Lang.IllegalArgumentException("ApiKey must be set.");
                return _o;
            }
        }
    }

    public class FirebaseApp : Java.Lang.Object
    {
        static readonly List<FirebaseApp> Apps = new List<FirebaseApp>();

        FirebaseApp(FirebaseOptions options) => Options = options;

        public FirebaseOptions Options { get; }

        public static IList<FirebaseApp> GetApps(Context context)
        {
            lock (Apps) return Apps.ToArray();
        }

        /// <summary>The default app may be initialized once; a second call throws.</summary>
        public static FirebaseApp InitializeApp(Context context, FirebaseOptions options)
        {
            lock (Apps)
            {
                if (Apps.Count > 0)
                    throw new Java.Lang.IllegalArgumentException("FirebaseApp name [DEFAULT] already exists!");
                var app = new FirebaseApp(options);
                Apps.Add(app);
                return app;
            }
        }
    }
}

namespace WindowsAzure.Messaging.NotificationHubs
{
    public interface INotificationMessage
    {
        IDictionary<string, string> Data { get; }
        string Title { get; }
        string Body { get; }
    }

    public interface INotificationListener
    {
        void OnPushNotificationReceived(Context context, INotificationMessage message);
    }

    public interface IInstallationAdapterListener
    {
        void OnInstallationSaved(Installation installation);
    }

    public interface IInstallationAdapterErrorListener
    {
        void OnInstallationSaveError(Java.Lang.Exception javaException);
    }

    public class Installation : Java.Lang.Object
    {
        internal Installation(string id, IEnumerable<string> tags) { InstallationId = id; Tags = new List<string>(tags); }

        public string InstallationId { get; }

        public IList<string> Tags { get; }
    }

    /// <summary>
    /// The device side of the hub: an installation with an id kept in the app's data folder and a set of tags.
    /// Each change is saved (the saved or failed listener hears of it on the UI loop); pushes arrive through the
    /// host (AndroidSystem.DeliverPush) while the hub is started and enabled.
    /// </summary>
    public static class NotificationHub
    {
        static readonly HashSet<string> Tags = new HashSet<string>();
        static IInstallationAdapterListener _saved;
        static IInstallationAdapterErrorListener _failed;
        static string _installationId;

        internal static INotificationListener Listener { get; private set; }
        internal static bool Started { get; private set; }

        public static bool Enabled { get; set; }

        public static string InstallationId
        {
            get
            {
                if (_installationId == null)
                {
                    var file = Path.Combine(AndroidSystem.DataDirectory, "nh-installation-id");
                    _installationId = File.Exists(file) ? File.ReadAllText(file).Trim() : Guid.NewGuid().ToString();
                    Directory.CreateDirectory(AndroidSystem.DataDirectory);
                    File.WriteAllText(file, _installationId);
                }
                return _installationId;
            }
        }

        /// <summary>A phone that boots has no hub running yet (its installation id is read again from the data folder).</summary>
        internal static void Reset()
        {
            lock (Tags) Tags.Clear();
            _saved = null;
            _failed = null;
            _installationId = null;
            Listener = null;
            Started = Enabled = false;
        }

        public static void SetListener(INotificationListener listener) => Listener = listener;

        public static void SetInstallationSavedListener(IInstallationAdapterListener listener) => _saved = listener;

        public static void SetInstallationSaveFailureListener(IInstallationAdapterErrorListener listener) => _failed = listener;

        /// <summary>Starts the hub with a connection string of the form Endpoint=sb://...;SharedAccessKeyName=...;SharedAccessKey=...</summary>
        public static void Start(Android.App.Application application, string hubName, string connectionString)
        {
            if (string.IsNullOrEmpty(hubName) || connectionString == null || !connectionString.Contains("Endpoint=") || !connectionString.Contains("SharedAccessKey"))
            {
                Save(new Java.Lang.Exception("Invalid notification hub connection string."));
                return;
            }
            Started = true;
            Save(null);
        }

        public static bool AddTag(string tag)
        {
            bool added;
            lock (Tags) added = Tags.Add(tag);
            if (added) Save(null);
            return added;
        }

        public static bool RemoveTag(string tag)
        {
            bool removed;
            lock (Tags) removed = Tags.Remove(tag);
            if (removed) Save(null);
            return removed;
        }

        internal static IReadOnlyCollection<string> CurrentTags
        {
            get { lock (Tags) return new List<string>(Tags); }
        }

        static void Save(Java.Lang.Exception error)
        {
            Installation installation;
            lock (Tags) installation = new Installation(InstallationId, Tags);
            UiLoop.Main.Post(() =>
            {
                if (error != null) _failed?.OnInstallationSaveError(error);
                else if (Started && Enabled) _saved?.OnInstallationSaved(installation);
            });
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        void Init(Activity activity, Bundle bundle);

        Activity Activity { get; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new Tracker();

        /// <summary>After Init, follows the activity on top, as the plugin does through lifecycle callbacks.</summary>
        class Tracker : ICurrentActivity
        {
            Activity _initial;

            public void Init(Activity activity, Bundle bundle) => _initial = activity;

            public Activity Activity => _initial == null ? null : AndroidSystem.TopActivity ?? _initial;
        }
    }
}

namespace Android.Glide
{
    public interface IGlideHandler
    {
    }

    /// <summary>glidex image loading: images are not drawn on the text screen, so there is nothing to set up.</summary>
    public static class Forms
    {
        public static void Init(Activity activity, IGlideHandler handler = null, bool debug = false) { }
    }
}

namespace FFImageLoading.Forms.Platform
{
    /// <summary>FFImageLoading's renderer: images are not drawn on the text screen, so there is nothing to set up.</summary>
    public class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    /// <summary>ZXing's Android renderers: the camera scanner view is not rendered; scans come through DataWedge.</summary>
    public static class Platform
    {
        public static void Init() { }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Context context) { }

        /// <summary>The top popup takes the back press (see PopupNavigation.SendBackPressed); with none open the handler runs.</summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            if (Services.PopupNavigation.SendBackPressed())
                return true;
            backPressedHandler?.Invoke();
            return false;
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        static Activity _activity;

        /// <summary>Points the Essentials stand-in's data folder at the app's data folder.</summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            _activity = activity;
            FileSystem.AppDataDirectory = AndroidSystem.DataDirectory;
        }

        /// <summary>No permission request is ever pending: the phone grants what the app declares.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }

        public static void OnResume(Activity activity = null)
        {
            if (activity != null)
                _activity = activity;
        }

        public static Activity CurrentActivity => _activity == null ? null : AndroidSystem.TopActivity ?? _activity;
    }
}

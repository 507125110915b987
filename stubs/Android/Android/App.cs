// Stands for Android.App of Mono.Android: Activity (its lifecycle driven by HeadlessAndroid.AndroidSystem),
// Application, AlertDialog / Dialog (shown on the host's screen and answered there), notifications and the
// manifest attributes 009 declares.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using HeadlessAndroid;

namespace Android.App
{
    public class Activity : Views.ContextThemeWrapper
    {
        Views.View _content;

        public Intent Intent { get; set; }

        public Views.Window Window { get; } = new Views.Window();

        public Application Application => AndroidSystem.Application;

        public bool IsFinishing { get; private set; }

        public void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            AndroidSystem.ActivityFinished(this);
        }

        /// <summary>
        /// Only the content id is found here, and every other id gives null; on Android the lookup
        /// searches the activity's whole view tree.
        /// </summary>
        public Views.View FindViewById(int id) => id == Android.Resource.Id.Content ? _content : null;

        /// <summary>Set by the Forms activity when it loads the app: the window's content root.</summary>
        internal void SetContentView(Views.View view) => _content = view;

        /// <summary>
        /// The bodies are empty here, so an override that never calls the base method still passes;
        /// on Android each lifecycle callback must call through to the base, or the activity fails
        /// with a SuperNotCalledException.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnStart() { }

        protected virtual void OnRestart() { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnStop() { }

        protected virtual void OnDestroy() { }

        protected virtual void OnNewIntent(Intent intent) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Content.PM.Permission[] grantResults) { }

        /// <summary>Android 12 and later send a task whose root activity gets Back to the background.</summary>
        [Obsolete]
        public virtual void OnBackPressed() => AndroidSystem.MoveToBackground();

        internal void PerformCreate(Bundle state) => OnCreate(state);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        /// <summary>
        /// Intent is replaced before OnNewIntent runs; on Android the activity keeps its first
        /// intent until the app calls SetIntent itself.
        /// </summary>
        internal void PerformNewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }
#pragma warning disable CS0612, CS0618
        internal void PerformBackPressed() => OnBackPressed();
#pragma warning restore CS0612, CS0618
    }

    public class Application : ContextWrapper
    {
        /// <summary>The application context of the running app.</summary>
        public static Context Context => AndroidSystem.Application;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    /// <summary>Which implicit intents start the activity; AndroidSystem resolves VIEW intents by it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    public class Dialog : Java.Lang.Object
    {
        public event EventHandler DismissEvent;

        public bool IsShowing { get; private set; }

        public void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            AndroidSystem.Dialogs.Show(new AndroidDialog(this));
        }

        /// <summary>Hides the dialog without dismissing it: DismissEvent is not raised.</summary>
        public void Hide()
        {
            IsShowing = false;
            AndroidSystem.Dialogs.Remove(this);
        }

        public void Dismiss()
        {
            Hide();
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1, ButtonNegative = -2;

        internal string Title { get; private set; }
        internal string Message { get; private set; }
        internal readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons =
            new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        internal AlertDialog() { }

        public void SetTitle(string title) => Title = title;

        public void SetMessage(string message) => Message = message;

        /// <summary>Java's setButton: the positive button.</summary>
        [Obsolete]
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[ButtonPositive] = (text, handler);

        /// <summary>Java's setButton2: the negative button.</summary>
        [Obsolete]
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[ButtonNegative] = (text, handler);

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetTitle(string title) { _dialog.SetTitle(title); return this; }

            public Builder SetMessage(string message) { _dialog.SetMessage(message); return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.Buttons[ButtonPositive] = (text, handler); return this; }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.Buttons[ButtonNegative] = (text, handler); return this; }

            /// <summary>
            /// Each call gives back the same dialog here; on Android every Create, and so every
            /// builder Show, makes a new dialog.
            /// </summary>
            public AlertDialog Create() => _dialog;

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        Immutable = 0x4000000,
    }

    /// <summary>An intent the system sends later for the app, for example when a notification is tapped.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Context context, Intent intent, PendingIntentFlags flags) { Context = context; Intent = intent; Flags = flags; }

        internal Context Context { get; }
        internal Intent Intent { get; }
        internal PendingIntentFlags Flags { get; }
        internal bool Used { get; set; }

        /// <summary>
        /// The request code is ignored and each call makes a new PendingIntent; on Android the
        /// request code is part of what identifies one, and a matching existing PendingIntent can
        /// be returned.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, intent, flags);
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }

        public string Id { get; }
        public string Name { get; }
    }

    /// <summary>A posted notification, as the status bar shows it.</summary>
    public class Notification : Java.Lang.Object
    {
        internal string ChannelId;
        internal string Title;
        internal string Text;
        internal PendingIntent ContentIntent;
        internal bool AutoCancel;
        internal Bundle Extras = new Bundle();
    }

    public class NotificationManager : Java.Lang.Object
    {
        static readonly NotificationManager Instance = new NotificationManager();

        public static NotificationManager FromContext(Context context) => Instance;

        public void CreateNotificationChannel(NotificationChannel channel) => AndroidSystem.Notifications.AddChannel(channel.Id);

        /// <summary>Posts to the status bar; as on Android 8 and later, a notification on an unknown channel is dropped.</summary>
        public void Notify(int id, Notification notification) => AndroidSystem.Notifications.Post(id, notification);
    }
}

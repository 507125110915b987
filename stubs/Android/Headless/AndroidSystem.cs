// Part of the Android stand-in: the phone's system side. It starts and stops activities as Android does
// (lifecycle callbacks, singleTop / clearTop, intent filters), carries broadcasts between receivers, keeps the
// status bar's notifications, the dialogs on screen, toasts, the browser and DataWedge, and knows the app's
// data folder. The host (stubs/AndroidHost) drives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Android.App;
using Android.Content;

namespace HeadlessAndroid
{
    public static class AndroidSystem
    {
        enum State { Created, Started, Resumed, Paused, Stopped, Destroyed }

        static readonly List<(Activity Activity, State State)> Stack = new List<(Activity, State)>();
        static readonly List<string> PendingToasts = new List<string>();
        static readonly List<string> PendingLog = new List<string>();
        static bool _background, _screenOff;

        public static string DataDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "android-phone");

        /// <summary>The app's package name (from its manifest; the host sets it).</summary>
        public static string PackageName { get; set; } = "app";

        /// <summary>Whether the phone is a tablet (the device idiom Forms reports).</summary>
        public static bool Tablet { get; set; }

        public static Android.App.Application Application { get; private set; }

        public static BroadcastBus Broadcasts { get; private set; }
        public static DialogList Dialogs { get; private set; }
        public static NotificationTray Notifications { get; private set; }
        public static DataWedge DataWedge { get; private set; }
        public static CustomTab Browser { get; private set; }

        public static bool AppKilled { get; private set; }
        public static Exception CrashException { get; private set; }

        internal static Dictionary<Android.Views.View, AndroidX.Core.View.IOnApplyWindowInsetsListener> InsetsListeners { get; } =
            new Dictionary<Android.Views.View, AndroidX.Core.View.IOnApplyWindowInsetsListener>();

        /// <summary>The activity on top of the app's task (null once all are finished).</summary>
        public static Activity TopActivity => Stack.Count == 0 ? null : Stack[Stack.Count - 1].Activity;

        /// <summary>True while the app is in front: not sent back, screen on, browser closed.</summary>
        public static bool InForeground => !_background && !_screenOff && Browser == null;

        /// <summary>Starts the phone on the calling thread (it becomes the main thread) with a fresh system state.</summary>
        public static UiLoop Boot(string dataDirectory, string packageName)
        {
            DataDirectory = dataDirectory;
            PackageName = packageName;
            Directory.CreateDirectory(dataDirectory);
            Stack.Clear();
            PendingToasts.Clear();
            PendingLog.Clear();
            InsetsListeners.Clear();
            _background = _screenOff = false;
            AppKilled = false;
            CrashException = null;
            Browser = null;
            HttpActivity.Start();
            Xamarin.Forms.Forms.Reset();
            var loop = UiLoop.Prepare();
            Application = new Android.App.Application();
            Broadcasts = new BroadcastBus();
            Dialogs = new DialogList();
            Notifications = new NotificationTray();
            DataWedge = new DataWedge();
            WindowsAzure.Messaging.NotificationHubs.NotificationHub.Reset();
            return loop;
        }

        /// <summary>Launches the app from the home screen: the launcher activity is created, started and resumed.</summary>
        public static Activity Launch(Type activityType)
        {
            Launched = activityType.Assembly;
            LauncherType = activityType;
            var intent = new Intent(Intent.ActionMain) { Component = activityType }.AddCategory(Intent.CategoryLauncher);
            return Create(activityType, intent);
        }

        static Activity Create(Type type, Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            var below = TopActivity;
            Stack.Add((activity, State.Created));
            activity.PerformCreate(null);
            if (activity.IsFinishing)
                return activity;
            Move(activity, InForeground ? State.Resumed : State.Stopped);
            if (below != null)
                Move(below, State.Stopped);
            return activity;
        }

        static int IndexOf(Activity a) => Stack.FindIndex(e => e.Activity == a);

        /// <summary>Takes the activity through the lifecycle callbacks up or down to the state.</summary>
        static void Move(Activity a, State target)
        {
            while (true)
            {
                var i = IndexOf(a);
                if (i < 0) return;
                var s = Stack[i].State;
                if (s == target || s == State.Destroyed) return;
                State next;
                switch (s)
                {
                    case State.Created: next = target == State.Destroyed ? State.Stopped : State.Started; break;
                    case State.Started: next = target == State.Resumed ? State.Resumed : State.Stopped; break;
                    case State.Resumed: next = State.Paused; break;
                    case State.Paused: next = target == State.Resumed ? State.Resumed : State.Stopped; break;
                    default: next = target == State.Destroyed ? State.Destroyed : State.Started; break;
                }
                Stack[i] = (a, next);
                switch (next)
                {
                    case State.Started:
                        if (s == State.Stopped) a.PerformRestart();
                        a.PerformStart();
                        break;
                    case State.Resumed: a.PerformResume(); break;
                    case State.Paused: a.PerformPause(); break;
                    case State.Stopped: if (s != State.Created) a.PerformStop(); break;
                    case State.Destroyed:
                        a.PerformDestroy();
                        Stack.RemoveAt(IndexOf(a));
                        return;
                }
            }
        }

        /// <summary>Brings the top activity to the state the phone is in (resumed when the app is in front).</summary>
        static void Settle()
        {
            var top = TopActivity;
            if (top != null)
                Move(top, InForeground ? State.Resumed : State.Stopped);
        }

        internal static void ActivityFinished(Activity activity) => UiLoop.Main.Post(() =>
        {
            Move(activity, State.Destroyed);
            UiLoop.Main.Post(Settle);
        });

        /// <summary>Context.StartActivity: explicit intents name their class, implicit ones are resolved by intent filter.</summary>
        internal static void StartActivity(Context from, Intent intent) => UiLoop.Main.Post(() =>
        {
            var type = intent.Component ?? Resolve(intent);
            if (type == null)
            {
                Log($"no app on this phone handles {intent}");
                return;
            }
            var launchMode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode;
            var existing = Stack.FindLastIndex(e => e.Activity.GetType() == type && !e.Activity.IsFinishing);
            var singleTop = intent.Flags.HasFlag(ActivityFlags.SingleTop) || launchMode == Android.Content.PM.LaunchMode.SingleTop;
            if (existing >= 0 && (intent.Flags.HasFlag(ActivityFlags.ClearTop) || (singleTop && existing == Stack.Count - 1)))
            {
                var target = Stack[existing].Activity;
                foreach (var above in Stack.Skip(existing + 1).Select(e => e.Activity).Reverse().ToList())
                    Move(above, State.Destroyed);
                var wasResumed = Stack[IndexOf(target)].State == State.Resumed;
                if (wasResumed) Move(target, State.Paused);
                target.PerformNewIntent(intent);
                Move(target, InForeground ? State.Resumed : State.Stopped);
                return;
            }
            Create(type, intent);
        });

        /// <summary>Finds the app's activity whose [IntentFilter] takes the intent (action, categories, data scheme).</summary>
        static Type Resolve(Intent intent)
        {
            var app = TopActivity?.GetType().Assembly ?? Launched;
            if (app == null) return null;
            foreach (var type in app.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t)))
                foreach (var filter in type.GetCustomAttributes<IntentFilterAttribute>())
                    if (filter.Actions.Contains(intent.Action)
                        && intent.Categories.All(c => filter.Categories?.Contains(c) == true)
                        && (filter.DataScheme == null || string.Equals(filter.DataScheme, intent.Data?.Scheme, StringComparison.OrdinalIgnoreCase)))
                        return type;
            return null;
        }

        internal static Assembly Launched;
        internal static Type LauncherType;

        /// <summary>The app comes to the front through an intent (the lifecycle follows when it is delivered).</summary>
        internal static void WakeUp() => _background = _screenOff = false;

        /// <summary>The app's own intents for the system (settings screens and the like) are logged, as nothing here shows them.</summary>
        public static void Log(string line)
        {
            lock (PendingLog) PendingLog.Add(line);
        }

        public static void ShowToast(string text)
        {
            lock (PendingToasts) PendingToasts.Add(text);
        }

        /// <summary>Toasts and system lines since the last call.</summary>
        public static IReadOnlyList<string> TakeMessages()
        {
            var all = new List<string>();
            lock (PendingLog) { all.AddRange(PendingLog.Select(l => "[android] " + l)); PendingLog.Clear(); }
            lock (PendingToasts) { all.AddRange(PendingToasts.Select(t => "[toast] " + t)); PendingToasts.Clear(); }
            return all;
        }

        /// <summary>The Back key: the browser, then the dialog on top, then the top activity gets it.</summary>
        public static void PressBack()
        {
            if (!InForeground && Browser == null) { BringToForeground(); return; }
            if (Browser != null) { CloseBrowser(); return; }
            var dialog = Dialogs.Top;
            if (dialog != null) { dialog.Cancel(); return; }
            TopActivity?.PerformBackPressed();
        }

        public static void MoveToBackground()
        {
            _background = true;
            Settle();
        }

        /// <summary>Back to the app: from the background, from a screen that was off, or out of the browser.</summary>
        public static void BringToForeground()
        {
            _background = false;
            _screenOff = false;
            Settle();
        }

        /// <summary>The power key: the app stops and the system broadcasts SCREEN_OFF.</summary>
        public static void ScreenOff()
        {
            _screenOff = true;
            Settle();
            Broadcasts.Send(new Intent(Intent.ActionScreenOff), fromApp: false);
        }

        internal static void OpenBrowser(Intent intent)
        {
            Browser?.Close();
            Browser = new CustomTab(intent.Data.ToString());
            Settle();
            Browser.Start();
        }

        /// <summary>The browser hands the user back to the app (Back, or a link into the app).</summary>
        internal static void CloseBrowser(CustomTab tab = null, bool settle = true)
        {
            if (Browser == null || (tab != null && tab != Browser)) return;
            Browser.Close();
            Browser = null;
            if (settle)
                UiLoop.Main.Post(Settle);
        }

        /// <summary>A link with an app's scheme opened by the browser: VIEW intent to the activity that filters for it.</summary>
        internal static void OpenLink(CustomTab tab, string url)
        {
            CloseBrowser(tab, settle: false);
            var intent = new Intent(Intent.ActionView).SetData(Android.Net.Uri.Parse(url))
                .AddCategory(Intent.CategoryBrowsable).AddCategory(Intent.CategoryDefault);
            StartActivity(Application, intent);
        }

        /// <summary>
        /// A push arrives, as {"title": .., "body": .., "data": {key: value}, "tag": ..}. The hub delivers it while
        /// started and enabled (and the tag, if given, is registered); in front the app's listener gets it, in the
        /// background the system posts it to the status bar with the data as launch-intent extras.
        /// </summary>
        public static string DeliverPush(string json)
        {
            var root = JsonDocument.Parse(json).RootElement;
            string Str(string name) => root.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
            var data = new Dictionary<string, string>();
            if (root.TryGetProperty("data", out var d) && d.ValueKind == JsonValueKind.Object)
                foreach (var p in d.EnumerateObject())
                    data[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
            if (!WindowsAzure.Messaging.NotificationHubs.NotificationHub.Started || !WindowsAzure.Messaging.NotificationHubs.NotificationHub.Enabled)
                return "push not delivered: the notification hub is not started";
            var tag = Str("tag");
            if (tag != null && !WindowsAzure.Messaging.NotificationHubs.NotificationHub.CurrentTags.Contains(tag))
                return $"push not delivered: this installation has no tag {tag}";
            var message = new PushMessage(Str("title"), Str("body"), data);
            var listener = WindowsAzure.Messaging.NotificationHubs.NotificationHub.Listener;
            if (InForeground && listener != null)
            {
                UiLoop.Main.Post(() => listener.OnPushNotificationReceived(Application, message));
                return null;
            }
            Notifications.PostSystem(message);
            return null;
        }

        /// <summary>The user taps a notification: the one carrying the correlation id in its data, else the latest.</summary>
        public static string OpenNotification(string correlationId)
        {
            var n = Notifications.Find(correlationId);
            if (n == null) return "no notification to open";
            Notifications.Tap(n);
            return null;
        }

        internal static void KillApp()
        {
            AppKilled = true;
        }

        internal static void Crash(Exception e)
        {
            CrashException = e;
            Console.Error.WriteLine("FATAL EXCEPTION: main\n" + e);
            AppKilled = true;
        }

        /// <summary>The app is closed from the task list: its activities are stopped and destroyed.</summary>
        public static void Shutdown()
        {
            _background = true;
            foreach (var a in Stack.Select(e => e.Activity).Reverse().ToList())
                Move(a, State.Destroyed);
        }

        sealed class PushMessage : WindowsAzure.Messaging.NotificationHubs.INotificationMessage
        {
            public PushMessage(string title, string body, IDictionary<string, string> data) { Title = title; Body = body; Data = data; }
            public IDictionary<string, string> Data { get; }
            public string Title { get; }
            public string Body { get; }
        }
    }
}

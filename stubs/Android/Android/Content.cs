// Stands for Android.Content of Mono.Android (Context, Intent, IntentFilter, BroadcastReceiver, Bundle-carrying
// intents) and Android.Content.PM / Android.Content.Res: receivers and broadcasts go through the in-process bus
// of HeadlessAndroid.AndroidSystem; activities are started by it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using HeadlessAndroid;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) =>
            RegisterReceiver(receiver, filter, 0);

        /// <summary>flags: 2 = RECEIVER_EXPORTED, 4 = RECEIVER_NOT_EXPORTED (API 33+).</summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ActivityFlags flags)
        {
            AndroidSystem.Broadcasts.Register(this, receiver, filter, (int)flags);
            // Always null here; on Android the call returns the current sticky broadcast that
            // matches the filter, if there is one.
            return null;
        }

        /// <summary>Throws, as Android does, for a receiver that is not registered.</summary>
        public void UnregisterReceiver(BroadcastReceiver receiver) => AndroidSystem.Broadcasts.Unregister(receiver);

        public void SendBroadcast(Intent intent) => AndroidSystem.Broadcasts.Send(intent, fromApp: true);

        public virtual void StartActivity(Intent intent) => AndroidSystem.StartActivity(this, intent);

        public string PackageName => AndroidSystem.PackageName;

        public Context ApplicationContext => AndroidSystem.Application;

        public Res.Resources Resources { get; } = new Res.Resources();
    }

    public class ContextWrapper : Context
    {
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;

        public int Which { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        readonly Bundle _extras = new Bundle();

        public Intent() { }

        public Intent(string action) => Action = action;

        /// <summary>An explicit intent for the activity (or receiver) class type.</summary>
        public Intent(Context packageContext, Type type) => Component = type;

        public string Action { get; set; }

        public Type Component { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string DataString => Data?.ToString();

        public ActivityFlags Flags { get; private set; }

        public ICollection<string> Categories { get; } = new List<string>();

        public Bundle Extras => _extras;

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }

        public Intent AddCategory(string category) { Categories.Add(category); return this; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent PutExtra(string name, string value) { _extras.Put(name, value); return this; }

        public Intent PutExtra(string name, string[] value) { _extras.Put(name, value); return this; }

        public Intent PutExtra(string name, Bundle value) { _extras.Put(name, value); return this; }

        public bool HasExtra(string name) => _extras.ContainsKey(name);

        public string GetStringExtra(string name) => _extras.Get(name) as string;

        public string[] GetStringArrayExtra(string name) => _extras.Get(name) as string[];

        public Bundle GetBundleExtra(string name) => _extras.Get(name) as Bundle;

        public override string ToString() =>
            $"Intent {{ act={Action} dat={DataString} cmp={Component?.Name} extras=[{string.Join(", ", _extras.KeySet())}] }}";
    }

    /// <summary>Which broadcasts a receiver takes: one of the actions, and every category of the intent.</summary>
    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();
        readonly List<string> _categories = new List<string>();

        public IntentFilter() { }

        public IntentFilter(string action) => _actions.Add(action);

        public void AddAction(string action) => _actions.Add(action);

        public void AddCategory(string category) => _categories.Add(category);

        /// <summary>
        /// Only action and categories are compared here; Android also matches the intent's data and
        /// type against the filter, so an intent carrying a uri misses a filter that names no data.
        /// </summary>
        internal bool Matches(Intent intent) =>
            intent.Action != null && _actions.Contains(intent.Action) && intent.Categories.All(_categories.Contains);
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Configuration Configuration { get; } = new Configuration();
    }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>The phone's theme: light, as the host does not switch to night mode.</summary>
        public UiMode UiMode { get; set; } = UiMode.TypeNormal | UiMode.NightNo;
    }

    [Flags]
    public enum UiMode
    {
        TypeNormal = 1,
        NightNo = 16,
        NightYes = 32,
        NightMask = 48,
    }
}

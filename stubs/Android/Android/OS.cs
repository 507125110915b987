// Stands for Android.OS of Mono.Android: Bundle, the build version the phone reports, and Process.
using System.Collections.Generic;
using HeadlessAndroid;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    /// <summary>A key-value map of strings, string arrays, bundles and parcelables.</summary>
    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal void Put(string key, object value) => _values[key] = value;

        internal object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;

        internal bool ContainsKey(string key) => _values.ContainsKey(key);

        public void PutString(string key, string value) => Put(key, value);

        public void PutStringArray(string key, string[] value) => Put(key, value);

        public void PutParcelableArray(string key, IParcelable[] value) => Put(key, value);

        public void PutBundle(string key, Bundle value) => Put(key, value);

        public ICollection<string> KeySet() => _values.Keys;

        public string GetString(string key) => Get(key) as string;

        public Bundle GetBundle(string key) => Get(key) as Bundle;

        public IParcelable[] GetParcelableArray(string key) => Get(key) as IParcelable[];
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        O = 26,
        Q = 29,
        R = 30,
        UpsideDownCake = 34,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The phone runs Android 14.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>Killing the own process ends the app: the host sees it and stops.</summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid())
                AndroidSystem.KillApp();
        }
    }
}

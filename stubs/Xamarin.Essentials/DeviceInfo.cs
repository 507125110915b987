// Stands for Xamarin.Essentials.DeviceInfo and AppInfo: the device and app facts, set by the host.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public enum DeviceIdiom
    {
        Unknown,
        Phone,
        Tablet
    }

    public enum DevicePlatform
    {
        Unknown,
        Android,
        iOS
    }

    public static class DeviceInfo
    {
        /// <summary>Phone unless the host makes the device a tablet.</summary>
        public static DeviceIdiom Idiom { get; set; } = DeviceIdiom.Phone;

        /// <summary>The app runs through its Android head.</summary>
        public static DevicePlatform Platform { get; set; } = DevicePlatform.Android;

        public static string Manufacturer { get; set; } = Environment.OSVersion.Platform.ToString();

        public static string Model { get; set; } = Environment.MachineName;
    }

    public static class AppInfo
    {
        private static Version Version => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0, 0, 0);

        /// <summary>The version name, from the program's assembly version unless the host sets it.</summary>
        public static string VersionString { get; set; } = Version.ToString(3);

        /// <summary>The build number, from the program's assembly version unless the host sets it.</summary>
        public static string BuildString { get; set; } = Math.Max(Version.Revision, 0).ToString();
    }
}

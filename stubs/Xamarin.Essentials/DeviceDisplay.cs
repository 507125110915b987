// Stands for Xamarin.Essentials.DeviceDisplay and Vibration: the screen the host sets (size, density,
// orientation) and a vibrator that counts its buzzes.
using System;

namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Unknown,
        Portrait,
        Landscape
    }

    public readonly record struct DisplayInfo(double Width, double Height, double Density, DisplayOrientation Orientation);

    public static class DeviceDisplay
    {
        /// <summary>Set by the host (for example on rotation).</summary>
        public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(1080, 1920, 3, DisplayOrientation.Portrait);
    }

    public static class Vibration
    {
        /// <summary>How often the app has asked to vibrate.</summary>
        public static int VibrateCount { get; private set; }

        public static void Vibrate() => VibrateCount++;
    }
}

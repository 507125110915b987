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

    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo) => DisplayInfo = displayInfo;

        public DisplayInfo DisplayInfo { get; }
    }

    public static class DeviceDisplay
    {
        private static DisplayInfo _mainDisplayInfo = new DisplayInfo(1080, 1920, 3, DisplayOrientation.Portrait);

        /// <summary>Set by the host (for example on rotation); a change raises MainDisplayInfoChanged.</summary>
        public static DisplayInfo MainDisplayInfo
        {
            get => _mainDisplayInfo;
            set
            {
                if (value == _mainDisplayInfo)
                    return;
                _mainDisplayInfo = value;
                MainDisplayInfoChanged?.Invoke(null, new DisplayInfoChangedEventArgs(value));
            }
        }

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
    }

    public static class Vibration
    {
        /// <summary>How often the app has asked to vibrate.</summary>
        public static int VibrateCount { get; private set; }

        public static void Vibrate() => VibrateCount++;
    }
}

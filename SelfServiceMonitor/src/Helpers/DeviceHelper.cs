/*
 * Reads the main display orientation from Xamarin.Essentials on every access. Both properties are
 * false when the orientation is neither Landscape nor Portrait, for example Unknown.
 */
using Xamarin.Essentials;

namespace SelfServiceMonitor.Helpers
{
    public static class DeviceHelper
    {
        public static bool IsHorizontalOrientation
        {
            get
            {
                return DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape;
            }
        }

        public static bool IsVerticalOrientation
        {
            get
            {
                return DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait;
            }
        }
    }
}

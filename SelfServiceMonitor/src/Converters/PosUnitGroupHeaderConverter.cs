/*
 * Builds a header for a PosUnitGroup from its key and its unit count. The key is localized when it
 * matches one of two known group constants, and the count follows in parentheses.
 */
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Utils;
using System;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    class PosUnitGroupHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is PosUnitGroup group)
            {
                // Example: a group keyed Constants.ActiveGroup with 3 units shows
                // AppResources.Active followed by " (3)". Any other key appears verbatim.
                return $"{(group.Key == Constants.ActionRequiredGroup ? AppResources.ActionRequired : group.Key == Constants.ActiveGroup ? AppResources.Active : group.Key)} ({group.List.Count})";
            }
            // Values that are not a group give an empty header.
            return "";

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

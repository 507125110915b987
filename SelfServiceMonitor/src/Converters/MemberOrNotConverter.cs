/*
 * Shows a bound member string as is, or the localized no-member text when the value is null.
 */
using SelfServiceMonitor.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class MemberOrNotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null)
            {
                return AppResources.NoMemberAdded;
            }
            else if(value is string someString)
            {
                return someString;
            }
            // A value that is neither null nor a string yields null, so the target shows nothing
            // rather than the fallback text.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the other converters here, conversion back returns null instead of throwing.
            return null;
        }
    }
}

/*
 * Xamarin.Forms value converter that shows the converter parameter in place of any bound value
 * that is not a non-empty string; conversion back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class EmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value also casts to null, so a bound int, for example, is replaced by
            // the parameter as well.
            return string.IsNullOrEmpty(value as string)
                ? parameter
                : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Shows a TimeSpan as hours, minutes and a half-minute marker, and shows null as an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    class TimeFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;

            // A non-null value that is not a TimeSpan throws here.
            TimeSpan t = (TimeSpan)value;

            var outp = "";

            // 1:05:45 gives "1h 5m 30 s", and 0:00:20 gives an empty string. Days are never shown.
            if (t.Hours > 0) outp += t.ToString(@"%h") + "h ";
            if (t.Minutes > 0) outp += t.ToString(@"%m") + "m ";
            if (t.Seconds >= 30) outp += "30 s";

            return outp;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

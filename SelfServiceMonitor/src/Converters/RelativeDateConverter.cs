/*
 * Turns a DateTime or DateTimeOffset into relative text through Humanizer, measured against the
 * current UTC time or against a DateTimeOffset passed as the converter parameter.
 */
using System;
using System.Globalization;
using Humanizer;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class RelativeDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // Both input kinds are brought to UTC; any other non-null type fails the DateTime
            // cast.
            DateTime time = (value is DateTimeOffset ? ((DateTimeOffset) value).UtcDateTime : ((DateTime)value).ToUniversalTime());
            TimeSpan span = (parameter != null && parameter is DateTimeOffset) ? ((DateTimeOffset) parameter) - ((DateTimeOffset) time) : (DateTimeOffset.UtcNow - ((DateTimeOffset) time));

            Humanizer.Localisation.TimeUnit minUnit;
            // Below one day seconds are the finest unit, from one to two days hours, and beyond
            // that days.
            if (span.TotalDays < 1)
            {
                minUnit = Humanizer.Localisation.TimeUnit.Second;
            }
            else
            {
                minUnit = span.TotalDays < 2 ? Humanizer.Localisation.TimeUnit.Hour : Humanizer.Localisation.TimeUnit.Day;
            }

            // Under eight days one unit is shown, from eight days on two, so 10 days gives weeks
            // and days.
            int wordsLimit = span.TotalDays < 8 ? 1 : 2;
            string relativeText;
            // If Humanizer rejects the current culture with ArgumentException, the text is built
            // again in the invariant culture.
            try
            {
                relativeText = span.Humanize(wordsLimit, null, Humanizer.Localisation.TimeUnit.Year, minUnit);
            }
            catch (ArgumentException)
            {
                // Nothing relevant found in this culture
                relativeText = span.Humanize(wordsLimit, CultureInfo.InvariantCulture, Humanizer.Localisation.TimeUnit.Year, minUnit);
            }

            return relativeText;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

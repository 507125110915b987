/*
 * Formats numeric strings with a format string that can be set by binding, because the converter
 * is a BindableObject.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class StringFormatConverter : BindableObject, IValueConverter
    {
        public static readonly BindableProperty StringFormatProperty = BindableProperty.Create(
             nameof(StringFormat),
             typeof(string),
             typeof(StringFormatConverter),
             null,
             BindingMode.OneWay);

        public string StringFormat
        {
            get { return (string)GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string val = value as string;

            // Returns non-string input as null and returns unparseable strings unchanged. With the
            // en-US culture, "12.5" and the format "{0:C}" give "$12.50".
            if (string.IsNullOrEmpty(StringFormat) || string.IsNullOrEmpty(val) || !decimal.TryParse(val, System.Globalization.NumberStyles.Any, culture, out decimal parsed))
            {
                return val;
            }

            return string.Format(culture, StringFormat, parsed);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back applies the same formatting.
            return Convert(value, targetType, parameter, culture);
        }
    }
}

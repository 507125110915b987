/*
 * Masks a string for display by replacing all but its last N characters with asterisks. N comes
 * from the converter parameter, either as an int or as a numeric string.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class HideStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            if (string.IsNullOrEmpty(str))
                return str;

            // With no usable parameter every character stays visible, so the string comes back
            // unchanged.
            var visibleChars = str.Length;

            // int.Parse throws FormatException if the parameter string is not numeric.
            if (parameter is string param)
                visibleChars = int.Parse(param);

            if (parameter is int newParam)
                visibleChars = newParam;

            // Example: "123456" with parameter "2" gives 4 characters to replace and returns
            // "****56". A parameter longer than the string clamps to 0, so nothing is masked.
            var toBeReplaced = System.Math.Max(0, str.Length - visibleChars);
            return str.Remove(0, toBeReplaced).Insert(0, string.Concat(Enumerable.Repeat("*", toBeReplaced)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

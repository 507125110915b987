using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    /// <summary>
    /// Visible only when every value holds: a bool must be true, a string must not be empty, any
    /// other value must not be null.
    /// </summary>
    public class MultiConditionToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values != null && values.All(value => value switch
            {
                bool condition => condition,
                string text => !string.IsNullOrEmpty(text),
                _ => value != null
            });
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Convert back is not supported for MultiConditionToVisibilityConverter");
        }
    }
}

// Stand-in for the UI library's converters that the app's resources declare: IsNotNullConverter
// and InverseEmptyStringConverter.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Mobile.Xamarin.Converters
{
    /// <summary>True when the value is not null.</summary>
    public class IsNotNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>True when the string is not empty (the inverse of "is empty").</summary>
    public class InverseEmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}

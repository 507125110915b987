/*
 * Turns a bound number into a bool that tells whether it exceeds Treshold. Treshold is a bindable
 * property, so XAML can set it directly or bind it.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class IsGreaterThanConverter : BindableObject, IValueConverter
    {
        /// <summary>
        /// Backing store for Treshold. Deriving from BindableObject is what lets this property take
        /// a binding.
        /// </summary>
        public static readonly BindableProperty TresholdProperty = BindableProperty.Create(nameof(Treshold), typeof(decimal), typeof(IsGreaterThanConverter), null, BindingMode.OneWay);


        public decimal Treshold
        {
            get { return (decimal)GetValue(TresholdProperty); }
            set { SetValue(TresholdProperty, value); }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;

            if (value is int intValue)
                return intValue > Treshold;

            // An explicit double or float to decimal cast throws OverflowException for NaN,
            // infinities or values outside the decimal range.
            if(value is double doubleValue)
                return (decimal)doubleValue > Treshold;

            if (value is float floatValue)
                return (decimal)floatValue > Treshold;

            if(value is decimal decValue)
                return decValue > Treshold;
            
            // Any other type, such as long or a numeric string, is reported as not greater rather
            // than converted.
            return false;
        }       

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Counts the units in a bound PosUnitGroup whose status is AwaitingControl, and returns 0 for any
 * other bound value.
 */
using SelfServiceMonitor.Models;
using System;
using System.Linq;
using System.Globalization;

namespace SelfServiceMonitor.Converters
{
    public class NumberOfAwaitingRegisters : Xamarin.Forms.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: a group of five units with two AwaitingControl gives 2, and a null value
            // gives 0.
            return value is PosUnitGroup group
                ? group.List.Count(p => p.Status == PosUnitStatus.AwaitingControl)
                : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

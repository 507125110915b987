/*
 * Returns true when the bound value is a PosUnitGroup that has any unit awaiting control, and
 * false for any other value. ConvertBack throws, so this converter only works one way.
 */
using SelfServiceMonitor.Models;
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

namespace SelfServiceMonitor.Converters
{
    public class ShowFlagOnHeader : Xamarin.Forms.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is PosUnitGroup p) && p.List.Any(p => p.Status == PosUnitStatus.AwaitingControl);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

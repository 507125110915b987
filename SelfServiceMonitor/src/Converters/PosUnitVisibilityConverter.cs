/*
 * Binding converter that yields true only for a PosUnitRow whose PosNumber is zero or more, so a
 * negative number, null or any other object gives false.
 */
using System;
using System.Globalization;
using SelfServiceMonitor.Models;
using Xamarin.Forms;
using SurveillanceService.Contract.Common;

namespace SelfServiceMonitor.Converters;

class PosUnitVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is PosUnitRow posUnit && posUnit.PosNumber >= 0;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException("Convert back is not supported for PosUnitVisibilityConverter");
    }
}

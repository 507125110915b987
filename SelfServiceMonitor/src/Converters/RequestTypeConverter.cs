/*
 * Gives the display name of a SurveillanceType for a binding, handing the wording to
 * SurveillanceTypeMapper and showing the localized unknown text for null or any other value type;
 * converting back throws.
 */
using System;
using System.Globalization;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Resources;
using Xamarin.Forms;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Converters;

public class RequestTypeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is SurveillanceType
            ? SurveillanceTypeMapper.ConvertTypeName(value)
            : AppResources.Unknown;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException("Convert back is not supported for RequestTypeConverter");
    }
}

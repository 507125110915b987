/*
 * A one-way Xamarin.Forms converter that gives true when the bound value is a
 * SurveillanceControlButton with a non-null Request. ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using SelfServiceMonitor.Models;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class IsSurveillanceRequest : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var button = value as SurveillanceControlButton;

            // A null value, or a value of another type, becomes null through the cast and yields
            // false.
            return button?.Request != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"Convert back is not supported for {nameof(IsSurveillanceRequest)}");
        }
    }
}

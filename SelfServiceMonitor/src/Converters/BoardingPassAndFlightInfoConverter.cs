/*
 * Turns a bound BoardingPassAndFlightInfo into a bool for a Xamarin.Forms binding. It yields true
 * only when an object is present and has some content. It is one-way: ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using SurveillanceService.Contract.POS;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class BoardingPassAndFlightInfoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var info = value as BoardingPassAndFlightInfo;

            if (info == null)
            {
                return false;
            }

            // An object counts as empty when its three text fields are null and its count is 0. An
            // empty string in any of those fields still gives true.
            if (info.Destination == null && info.FiCode == null && info.FlightId == null && info.BoardingPassCount == 0)
            {
                return false;
            }

            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"Convert back is not supported for {nameof(BoardingPassAndFlightInfoConverter)}");
        }
    }
}

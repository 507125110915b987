/*
 * Shows the average sale per item for a PosUnitRow and supports only one-way conversion.
 */
using SelfServiceMonitor.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class TotalToAverageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A total of 100 with 4 items gives 25. Zero or negative values, or input that is not
            // a PosUnitRow, give null.
            return (value is PosUnitRow pos && pos.SaleTotal > 0 && pos.NumberOfItems > 0) ? (object)(pos.SaleTotal / pos.NumberOfItems) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Binding converter returning true only when the bound object is a SaleInfo with a non-null
 * Receipt; null or other objects give false, and ConvertBack throws.
 */
using System;
using System.Globalization;
using SelfServiceMonitor.Models;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters;

class ShowSaleInfo : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is SaleInfo saleInfo && saleInfo.Receipt != null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException("Convert back is not supported for ShowSaleInfo");
    }
}

/*
 * Reports whether a PosApi Item has any color, size, positive total discount or note. It returns
 * that flag, or its inverse when a converter parameter is given.
 */
using System;
using System.Globalization;
using SelfServiceMonitor.Models.PosApi;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class ItemSwipeViewTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Item item)
            {
                bool canBeSwiped = !string.IsNullOrEmpty(item.Color)
                    || !string.IsNullOrEmpty(item.Size)
                    || item.TotalDiscountAmount > 0
                    || !string.IsNullOrEmpty(item.Note);

                // Any non-null parameter inverts the result, whatever its value, even "false".
                return parameter == null
                    ? canBeSwiped
                    : !canBeSwiped;
            }

            // Values that are not an Item give false, even when a parameter asks for inversion.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

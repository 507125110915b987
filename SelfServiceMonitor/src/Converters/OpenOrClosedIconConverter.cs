/*
 * Maps a bool to a chevron image source built by IconsFactory in the app's icon color: down for
 * false, up for true. Anything else maps to an empty string.
 */
using Mobile.Xamarin.Infrastructure.AppColors;
using SelfServiceMonitor.Infrastructure;
using System;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class OpenOrClosedIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and non-bool values return an empty string, so the target gets a string where
            // it otherwise receives an image source.
            if (value is null)
                return "";

            if (value is bool state)
            {
                // A new image source is created on every conversion, because nothing is cached
                // here.
                return state is false
                        ? IconsFactory.CreateImageSource(IconsFactory.ChevronDown, AppColors.Instance.Icon)
                        : IconsFactory.CreateImageSource(IconsFactory.ChevronUp, AppColors.Instance.Icon);
            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Summarises a list of surveillance requests as one warning text. Requests whose type is in the
 * client's warning set are counted, and the result is empty, the single warning's mapped name, or
 * a formatted count.
 */
namespace SelfServiceMonitor.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Resources;
    using Xamarin.Forms;
    using Infrastructure;
    using SelfServiceMonitor.Services.SurveillanceService;
    using SurveillanceService.Contract.Surveillance;

    public class WarningsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not IList<SurveillanceRequest> requests)
            {
                return string.Empty;
            }

            // Requests of types outside SurveillanceServiceClient.SurveillanceTypesThatAreWarnings
            // are ignored, so a list holding only those shows nothing.
            var warnings = requests.Where(x => SurveillanceServiceClient.SurveillanceTypesThatAreWarnings.Contains(x.SurveillanceType)).ToList();
            var count = warnings.Count();

            // With three warnings, the AppResources.Warnings format gets 3 as its argument under
            // the current UI culture, not the culture passed to the converter.
            return count switch
            {
                0 => string.Empty,
                1 => SurveillanceTypeMapper.ConvertTypeName(warnings.First().SurveillanceType),
                _ => string.Format(CultureInfo.CurrentCulture, AppResources.Warnings, count),
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Two way conversion is not supported for WarningsConverter");
        }
    }
}

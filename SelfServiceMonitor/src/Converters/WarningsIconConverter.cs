/*
 * Picks an icon glyph string for either a list of surveillance requests or a single request.
 * Visual inspection has its own glyph; camera warnings and the age types share another, and
 * anything else gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SelfServiceMonitor.Services.SurveillanceService;
using Xamarin.Forms;
using SelfServiceMonitor.Infrastructure;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Converters
{
    public class WarningsIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // In a list, a visual inspection request anywhere takes priority, so a list holding
            // both it and a camera warning shows the visual inspection glyph.
            if (value is IList<SurveillanceRequest> requests)
            {
                if (requests.Any(x => x.SurveillanceType == SurveillanceType.VisualInspection))
                {
                    return "\uDB80\uDC28";
                }

                if (requests.Any(x => SurveillanceServiceClient.SurveillanceTypesThatAreCameraWarnings.Contains(x.SurveillanceType)))
                {
                    return "\uDB80\uDD00";
                }
            }

            // A single request maps by its type alone: MinAge and MinAgeOverride get the same
            // glyph string as the camera-warning case for lists.
            if (value is SurveillanceRequest request)
            {
                return request.SurveillanceType switch
                {
                    SurveillanceType.MinAge => "\uDB80\uDD00",
                    SurveillanceType.MinAgeOverride => "\uDB80\uDD00",
                    SurveillanceType.VisualInspection => "\uDB80\uDC28",
                    _ => string.Empty,
                };
            }

            // Reached for null, unrelated values, and lists with neither visual inspection nor
            // camera-warning requests.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Two way conversion is not supported for WarningsConverter");
        }
    }
}

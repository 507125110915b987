/*
 * Turns a bound PosUnitStatus into the look of one part of a status tile, chosen by the Part
 * property: a Style for a Frame, BoxView or Label, or a bare TextDecorations value for
 * strikethrough. Convert reads Part and hands the status to one builder per part. Each Style
 * builder starts from a default setter and, for some statuses, appends a second setter for the
 * same property. Every call builds a new Style object, so no state is shared between bindings
 * apart from the AppColors singleton. Conversion runs one way only.
 */
using System;
using System.Globalization;
using Mobile.Xamarin.Infrastructure.AppColors;
using SelfServiceMonitor.Models;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    /// <summary>
    /// Deriving from BindableObject lets Part be a bindable property, so each converter instance
    /// declared in XAML can be set or bound to its own UIParts value.
    /// </summary>
    public class PosUnitStatusToStyleConverter : BindableObject, IValueConverter
    {
        /// <summary>
        /// Registered under the name Part with type UIParts, which the Part getter casts back from
        /// GetValue.
        /// </summary>
        public static readonly BindableProperty PartProperty = BindableProperty.Create(nameof(Part),
            typeof(UIParts),
            typeof(PosUnitStatusToStyleConverter));

        public UIParts Part
        {
            get => (UIParts)GetValue(PartProperty);
            set => SetValue(PartProperty, value);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a PosUnitStatus, including null, yields null.
            if (value is not PosUnitStatus posUnitStatus) return null;

            // A Part outside the five handled values falls to default and returns null, rather
            // than throwing as the status switches below do.
            switch (Part)
            {
                case UIParts.OuterFrame: return OuterFrameStyle(posUnitStatus);
                case UIParts.Marker: return MarkerStyle(posUnitStatus);
                case UIParts.Label: return LabelStyle(posUnitStatus);
                case UIParts.LabelLight: return LabelLightStyle(posUnitStatus);
                // This part returns a TextDecorations value instead of a Style, so it fits a
                // binding on TextDecorations itself rather than on Style.
                case UIParts.StrikethroughText: return GetStrikethroughDecorations(posUnitStatus);
                default: return null;
            }
        }

        /// <summary>
        /// Frame background is PageBackground by default. ReceivingAssistance, SaleFinished,
        /// SaleCancelled and SaleInactive append a PageBackgroundSecondary setter, while Active,
        /// AwaitingControl and InformationOnly keep only the default.
        /// </summary>
        private Style OuterFrameStyle(PosUnitStatus status)
        {
            var style = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = AppColors.Instance.PageBackground
                    }
                }
            };
            switch (status)
            {
                case PosUnitStatus.ReceivingAssistance:
                    style.Setters.Add(new Setter
                        {Property = VisualElement.BackgroundColorProperty, Value = AppColors.Instance.PageBackgroundSecondary});
                    break;
                case PosUnitStatus.SaleFinished:
                    style.Setters.Add(new Setter
                        {Property = VisualElement.BackgroundColorProperty, Value = AppColors.Instance.PageBackgroundSecondary});
                    break;
                case PosUnitStatus.SaleCancelled:
                    style.Setters.Add(new Setter
                        {Property = VisualElement.BackgroundColorProperty, Value = AppColors.Instance.PageBackgroundSecondary});
                    break;
                case PosUnitStatus.SaleInactive:
                    style.Setters.Add(new Setter
                        {Property = VisualElement.BackgroundColorProperty, Value = AppColors.Instance.PageBackgroundSecondary});
                    break;
                case PosUnitStatus.Active:
                case PosUnitStatus.AwaitingControl:
                case PosUnitStatus.InformationOnly:
                    break;
                // A status value not listed, such as an integer cast to the enum, throws
                // ArgumentOutOfRangeException, so a new enum member has to be added to every
                // status switch in this class.
                default: throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }

            return style;
        }

        /// <summary>
        /// Marker color by status: Active keeps PageBackground, AwaitingControl gets Negative,
        /// InformationOnly and ReceivingAssistance get TextLight, and the three sale statuses get
        /// PageBackgroundSecondary. Example: SaleCancelled yields a BoxView style holding
        /// PageBackground and then PageBackgroundSecondary for ColorProperty.
        /// </summary>
        private Style MarkerStyle(PosUnitStatus status)
        {
            var style = new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = BoxView.ColorProperty,
                        Value = AppColors.Instance.PageBackground
                    }
                }
            };
            switch (status)
            {
                case PosUnitStatus.Active:
                    break;
                case PosUnitStatus.AwaitingControl:
                    style.Setters.Add(new Setter {Property = BoxView.ColorProperty, Value = AppColors.Instance.Negative});
                    break;
                case PosUnitStatus.InformationOnly:
                    style.Setters.Add(new Setter
                        {Property = BoxView.ColorProperty, Value = AppColors.Instance.TextLight});
                    break;
                case PosUnitStatus.ReceivingAssistance:
                    style.Setters.Add(new Setter
                        {Property = BoxView.ColorProperty, Value = AppColors.Instance.TextLight});
                    break;
                case PosUnitStatus.SaleFinished:
                    style.Setters.Add(new Setter
                        {Property = BoxView.ColorProperty, Value = AppColors.Instance.PageBackgroundSecondary});
                    break;
                case PosUnitStatus.SaleCancelled:
                    style.Setters.Add(new Setter
                        {Property = BoxView.ColorProperty, Value = AppColors.Instance.PageBackgroundSecondary});
                    break;
                case PosUnitStatus.SaleInactive:
                    style.Setters.Add(new Setter
                        {Property = BoxView.ColorProperty, Value = AppColors.Instance.PageBackgroundSecondary});
                    break;
                default: throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }

            return style;
        }

        /// <summary>
        /// Main label: Text color with no decorations, plus an appended TextLight color setter for
        /// SaleFinished, SaleCancelled and SaleInactive. Because it sets TextDecorations.None
        /// explicitly, strikethrough is never supplied through this style; it comes from the
        /// StrikethroughText part.
        /// </summary>
        private object LabelStyle(PosUnitStatus status)
        {
            var style = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.TextColorProperty, Value = AppColors.Instance.Text},
                    new Setter
                        {Property = Label.TextDecorationsProperty, Value = TextDecorations.None}
                }
            };

            switch (status)
            {
                case PosUnitStatus.Active:
                    break;
                case PosUnitStatus.AwaitingControl:
                    break;
                case PosUnitStatus.ReceivingAssistance:
                    break;
                case PosUnitStatus.SaleFinished:
                    style.Setters.Add(new Setter {Property = Label.TextColorProperty, Value = AppColors.Instance.TextLight});
                    break;
                case PosUnitStatus.SaleCancelled:
                    style.Setters.Add(new Setter {Property = Label.TextColorProperty, Value = AppColors.Instance.TextLight});
                    break;
                case PosUnitStatus.SaleInactive:
                    style.Setters.Add(new Setter {Property = Label.TextColorProperty, Value = AppColors.Instance.TextLight});
                    break;
                case PosUnitStatus.InformationOnly:
                    break;
                default: throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }

            return style;
        }

        /// <summary>
        /// Do not decorate StatusLabel (e.g. lightly colored).
        /// </summary>
        /// <returns>Style of StatusLabel</returns>
        private object LabelLightStyle(PosUnitStatus status)
        {
            // status is not read: every status gets the same TextLight color, and with no
            // decorations setter this style leaves TextDecorations to whatever else sets it.
            Style style;
            // in this Style we do NOT use TextDecorationsProperty
            style = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                        {Property = Label.TextColorProperty, Value = AppColors.Instance.TextLight}
                }
            };

            return style;
        }

        /// <summary>
        /// Strikes through text for the same three statuses that LabelStyle lightens; the other
        /// four break out of the switch to TextDecorations.None.
        /// </summary>
        private TextDecorations GetStrikethroughDecorations(PosUnitStatus status)
        {
            switch (status)
            {
                case PosUnitStatus.Active:
                    break;
                case PosUnitStatus.AwaitingControl:
                    break;
                case PosUnitStatus.ReceivingAssistance:
                    break;
                case PosUnitStatus.SaleFinished:
                    return TextDecorations.Strikethrough;
                case PosUnitStatus.SaleCancelled:
                    return TextDecorations.Strikethrough;
                case PosUnitStatus.SaleInactive:
                    return TextDecorations.Strikethrough;
                case PosUnitStatus.InformationOnly:
                    break;
                default: throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }

            return TextDecorations.None;
        }

        /// <summary>
        /// Only one-way bindings are supported; a binding that converts back through this converter
        /// throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

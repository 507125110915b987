/*
 * Produces the localized text shown for a point-of-sale unit row and for single surveillance
 * types. The instance Convert, used by bindings, chooses between the row's sale status and its
 * requests, and passes the first request's type to the static Convert overload, which maps each
 * SurveillanceType to a short resource string. ConvertToMessage and
 * ConvertToPushNotificationMessage map the same enum to longer message texts and push texts, and
 * being static they need no converter instance. Each mapping returns a resource string for values
 * it does not list instead of throwing, and the class keeps no state between calls.
 */
using System;
using System.Globalization;
using System.Linq;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Resources;
using SurveillanceService.Contract.Surveillance;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    /// <summary>
    /// Turns a PosUnitRow into status text. A row with no requests shows its sale status, and
    /// otherwise it shows the first request type or a count of controls.
    /// </summary>
    public class RequestStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value, for example while the binding context is not set yet, gives an empty
            // string rather than the Unknown text.
            if (value == null)
            {
                return "";
            }

            // Only PosUnitRow is handled here; any other type skips to the Unknown text at the
            // end.
            if (value is PosUnitRow posUnitRow)
            {
                // HasRequests decides the branch: a row without requests shows its sale status,
                // and one with requests shows request text.
                if (!posUnitRow.HasRequests())
                {
                    // AwaitingControl, ReceivingAssistance and InformationOnly fall through to the
                    // Active text.
                    switch (posUnitRow.Status)
                    {
                        case PosUnitStatus.Active:
                            return AppResources.Active;
                        case PosUnitStatus.SaleFinished:
                            return AppResources.SaleFinished;
                        case PosUnitStatus.SaleCancelled:
                            return AppResources.SaleCancelled;
                        case PosUnitStatus.SaleInactive:
                            return AppResources.SaleInactive;
                        default:
                            // The default also catches enum values outside the declared members,
                            // so an unlisted status shows the Active text instead of throwing.
                            return AppResources.Active;
                    }
                }

                // With more than three controls, the text is a count reduced by two. For example,
                // 5 controls give "3 controls". Up to three controls show only the first request's
                // type.
                if (posUnitRow.HasRequests() && posUnitRow.SurveillanceControls.Count() > 3)
                {
                    // ToLower uses the current culture. At the boundary, 4 controls give the
                    // number 2 followed by a space and the lowercased Controls text, while exactly
                    // 3 controls still take the first request's type.
                    return (posUnitRow.SurveillanceControls.Count() - 2) + " " +
                           AppResources.Controls.ToLower();
                }
                else
                {
                    // Calls the static object overload rather than the interface method, because a
                    // single argument matches it.
                    return Convert(posUnitRow.GetFirstRequest().SurveillanceType);
                }
            }

            // Reached for any non-null value that is not a PosUnitRow.
            return AppResources.Unknown;
        }

        /// <summary>
        /// Accepts any object, so null or a non-SurveillanceType value gives the Unknown text
        /// instead of throwing.
        /// </summary>
        public static string Convert(object type)
        {
            // Every branch below assigns status, so the method always returns one of the resource
            // strings.
            string status;
            // The type check comes before the cast because unboxing a null or a different type
            // with a direct cast would throw; with the check, both cases fall to the else branch.
            if (type is SurveillanceType)
            {
                switch ((SurveillanceType) type)
                {
                    case SurveillanceType.AgeVerification:
                        status = AppResources.AgeControl;
                        break;
                    case SurveillanceType.AssistanceRequired:
                        status = AppResources.AssistanceRequired;
                        break;
                    case SurveillanceType.VisualControl:
                        status = AppResources.VisualControl;
                        break;
                    case SurveillanceType.UnknownItem:
                        status = AppResources.UnknownItem;
                        break;
                    case SurveillanceType.EmptyPaper:
                        status = AppResources.EmptyPaper;
                        break;
                    case SurveillanceType.OfflineBank:
                        status = AppResources.OfflineBank;
                        break;
                    case SurveillanceType.AlarmItem:
                        status = AppResources.AlarmItem;
                        break;
                    case SurveillanceType.ItemNotForSale:
                        status = AppResources.ItemNotForSale;
                        break;
                    case SurveillanceType.SubstanceItems:
                        status = AppResources.SubstanceItems;
                        break;
                    case SurveillanceType.ItemsControl:
                        status = AppResources.ItemsControl;
                        break;
                    case SurveillanceType.LowTotalControl:
                        status = AppResources.LowTotalControl;
                        break;
                    case SurveillanceType.ArticleRemovalControl:
                        status = AppResources.ArticleRemovalControl;
                        break;
                    case SurveillanceType.EmployeeControl:
                        status = AppResources.EmployeeControl;
                        break;
                    case SurveillanceType.PaperNearEmpty:
                        status = AppResources.PaperNearEmpty;
                        break;
                    case SurveillanceType.CoverOpen:
                        status = AppResources.CoverOpen;
                        break;
                    default:
                        // Reached by integer values cast to SurveillanceType that match none of
                        // the listed members.
                        status = AppResources.Unknown;
                        break;
                }
            }
            else
            {
                status = AppResources.Unknown;
            }

            return status;
        }

        /// <summary>
        /// Longer message text for each SurveillanceType. Its cases match Convert, so a new type
        /// needs an entry in both.
        /// </summary>
        public static string ConvertToMessage(SurveillanceType type)
        {
            string message;
            // Unlike Convert, this takes the enum itself, so a null cannot reach it.
            switch (type)
            {
                case SurveillanceType.AgeVerification:
                    message = AppResources.AgeControlMessage;
                    break;
                case SurveillanceType.AssistanceRequired:
                    message = AppResources.AssistanceRequiredMessage;
                    break;
                case SurveillanceType.VisualControl:
                    message = AppResources.VisualControlMessage;
                    break;
                case SurveillanceType.UnknownItem:
                    message = AppResources.UnknownItemMessage;
                    break;
                case SurveillanceType.EmptyPaper:
                    message = AppResources.EmptyPaperMessage;
                    break;
                case SurveillanceType.OfflineBank:
                    message = AppResources.OfflineBankMessage;
                    break;
                case SurveillanceType.AlarmItem:
                    message = AppResources.AlarmItemMessage;
                    break;
                case SurveillanceType.ItemNotForSale:
                    message = AppResources.ItemNotForSaleMessage;
                    break;
                case SurveillanceType.SubstanceItems:
                    message = AppResources.SubstanceItemsMessage;
                    break;
                case SurveillanceType.ItemsControl:
                    message = AppResources.ItemsControlMessage;
                    break;
                case SurveillanceType.LowTotalControl:
                    message = AppResources.LowTotalControlMessage;
                    break;
                case SurveillanceType.ArticleRemovalControl:
                    message = AppResources.ArticleRemovalControlMessage;
                    break;
                case SurveillanceType.EmployeeControl:
                    message = AppResources.EmployeeControlMessage;
                    break;
                case SurveillanceType.PaperNearEmpty:
                    message = AppResources.PaperNearEmptyMessage;
                    break;
                case SurveillanceType.CoverOpen:
                    message = AppResources.CoverOpenMessage;
                    break;
                default:
                    // The fallback reuses the short Unknown text, not a longer message, so an
                    // unlisted type shows the same text as in Convert.
                    message = AppResources.Unknown;
                    break;
            }

            return message;
        }

        /// <summary>
        /// Only some types have their own push text. PaymentFailed, ItemNotKnown, PaperEmpty,
        /// PaperNearEmpty, CoverOpen and unknown values all get the default push message.
        /// </summary>
        public static string ConvertToPushNotificationMessage(SurveillanceType type)
        {
            string message;
            // UnknownItem, EmptyPaper, OfflineBank, PaperNearEmpty and CoverOpen have no case
            // here, so they, like unlisted values, all get the default push text.
            switch (type)
            {
                case SurveillanceType.AgeVerification:
                    message = AppResources.PushNotificationMessageAgeControl;
                    break;
                case SurveillanceType.AlarmItem:
                    message = AppResources.PushNotificationMessageAlarmItem;
                    break;
                case SurveillanceType.AssistanceRequired:
                    message = AppResources.PushNotificationMessageAssistanceRequired;
                    break;
                case SurveillanceType.ItemNotForSale:
                    message = AppResources.PushNotificationMessageItemNotForSale;
                    break;
                case SurveillanceType.SubstanceItems:
                    message = AppResources.PushNotificationMessageSubstanceItems;
                    break;
                case SurveillanceType.VisualControl:
                    message = AppResources.PushNotificationMessageVisualControl;
                    break;
                case SurveillanceType.ItemsControl:
                    message = AppResources.PushNotificationMessageItemsControl;
                    break;
                case SurveillanceType.LowTotalControl:
                    message = AppResources.PushNotificationMessageLowTotalControl;
                    break;
                case SurveillanceType.ArticleRemovalControl:
                    message = AppResources.PushNotificationMessageArticleRemovalControl;
                    break;
                case SurveillanceType.EmployeeControl:
                    message = AppResources.PushNotificationMessageEmployeeControl;
                    break;
                default:
                    // Every type without its own case shares this one text, so those push messages
                    // cannot be told apart by their wording.
                    message = AppResources.PushNotificationMessageDefault;
                    break;
            }

            return message;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throwing here means the converter only works on bindings that never write a value
            // back to the source.
            throw new NotImplementedException();
        }
    }
}

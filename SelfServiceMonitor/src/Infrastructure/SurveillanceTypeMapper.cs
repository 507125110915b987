/*
 * Turns a SurveillanceType into one of three AppResources strings: a short display name, a longer
 * message, or push-notification text. The three methods are separate lookups with no shared state,
 * so callers may use any of them in any order. Each ends in a catch-all arm, so a value with no
 * case returns a fallback string instead of throwing. The tables are not kept in step: one type
 * can have its own name, share a message with other types, and still get its own push text.
 */
using Newtonsoft.Json;
using SelfServiceMonitor.Resources;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Infrastructure
{
    /// <summary>
    /// Holds no fields, so each result depends only on the argument and AppResources. A new
    /// SurveillanceType member needs a case in each of the three switches. Otherwise it silently
    /// takes the default arm, and the compiler gives no warning, because each discard arm already
    /// makes the switch exhaustive.
    /// </summary>
    public static class SurveillanceTypeMapper
    {
        /// <summary>
        /// Takes object rather than SurveillanceType, so a boxed enum or any other value can be
        /// passed; anything that matches no case yields AppResources.Unknown.
        /// </summary>
        public static string ConvertTypeName(object type)
        {
            // The arms are constant patterns tested against an object, so a value matches only if
            // its runtime type is SurveillanceType. A boxed int with the same numeric value fails
            // every arm, and so does null, so both return AppResources.Unknown. Some resource keys
            // differ from the enum names: VisualControl maps to RandomControl, InvalidFlight to
            // UnknownInvalidFlight and ItemsNeedSealing to SealingRequired. A search for the enum
            // name will not find those strings.
            return type switch
            {
                SurveillanceType.AgeVerification => AppResources.AgeControl,
                SurveillanceType.AssistanceRequired => AppResources.AssistanceRequired,
                SurveillanceType.VisualControl => AppResources.RandomControl,
                SurveillanceType.UnknownItem => AppResources.UnknownItem,
                SurveillanceType.EmptyPaper => AppResources.EmptyPaper,
                SurveillanceType.OfflineBank => AppResources.OfflineBank,
                SurveillanceType.AlarmItem => AppResources.AlarmItem,
                SurveillanceType.ItemNotForSale => AppResources.ItemNotForSale,
                SurveillanceType.SubstanceItems => AppResources.SubstanceItems,
                SurveillanceType.ItemsControl => AppResources.ItemsControl,
                SurveillanceType.LowTotalControl => AppResources.LowTotalControl,
                SurveillanceType.ArticleRemovalControl => AppResources.ArticleRemovalControl,
                SurveillanceType.EmployeeControl => AppResources.EmployeeControl,
                SurveillanceType.PaperNearEmpty => AppResources.PaperNearEmpty,
                SurveillanceType.CoverOpen => AppResources.CoverOpen,
                SurveillanceType.InvalidFlight => AppResources.UnknownInvalidFlight,
                SurveillanceType.QuotaExceeded => AppResources.QuotaExceeded,
                SurveillanceType.ItemsNeedSealing => AppResources.SealingRequired,
                SurveillanceType.SignatureRequired => AppResources.SignatureRequired,
                SurveillanceType.BagDispenserEmpty => AppResources.BagDispenserEmpty,
                SurveillanceType.BagDispenserProblem => AppResources.BagDispenserProblem,
                SurveillanceType.ControlTriggered => AppResources.ControlTriggered,
                SurveillanceType.ItemWasNotScanned => AppResources.ItemWasNotScanned,
                SurveillanceType.CustomerSelectedAnotherItem => AppResources.CustomerSelectedAnotherItem,
                _ => AppResources.Unknown
            };
        }

        /// <summary>
        /// Several types share AssistanceRequiredMessage: UnknownItem, QuotaExceeded,
        /// BagDispenserEmpty and BagDispenserProblem have no message of their own.
        /// </summary>
        public static string ConvertTypeToMessage(SurveillanceType type)
        {
            // ControlTriggered has no case here, so it falls through to AppResources.Unknown even
            // though ConvertTypeName gives it its own name.
            return type switch
            {
                SurveillanceType.AgeVerification => AppResources.AgeControlMessage,
                SurveillanceType.AssistanceRequired => AppResources.AssistanceRequiredMessage,
                SurveillanceType.VisualControl => AppResources.RandomControlMessage,
                SurveillanceType.UnknownItem => AppResources.AssistanceRequiredMessage,
                SurveillanceType.EmptyPaper => AppResources.EmptyPaperMessage,
                SurveillanceType.OfflineBank => AppResources.OfflineBankMessage,
                SurveillanceType.AlarmItem => AppResources.AlarmItemMessage,
                SurveillanceType.ItemNotForSale => AppResources.ItemNotForSaleMessage,
                SurveillanceType.SubstanceItems => AppResources.SubstanceItemsMessage,
                SurveillanceType.ItemsControl => AppResources.ItemsControlMessage,
                SurveillanceType.LowTotalControl => AppResources.LowTotalControlMessage,
                SurveillanceType.ArticleRemovalControl => AppResources.ArticleRemovalControlMessage,
                SurveillanceType.EmployeeControl => AppResources.EmployeeControlMessage,
                SurveillanceType.PaperNearEmpty => AppResources.PaperNearEmptyMessage,
                SurveillanceType.CoverOpen => AppResources.CoverOpenMessage,
                SurveillanceType.InvalidFlight => AppResources.UnknownInvalidFlightMessage,
                SurveillanceType.QuotaExceeded => AppResources.AssistanceRequiredMessage,
                SurveillanceType.ItemsNeedSealing => AppResources.SealingRequiredMessage,
                SurveillanceType.SignatureRequired => AppResources.SignatureRequiredMessage,
                SurveillanceType.BagDispenserEmpty => AppResources.AssistanceRequiredMessage,
                SurveillanceType.BagDispenserProblem => AppResources.AssistanceRequiredMessage,
                SurveillanceType.ItemWasNotScanned => AppResources.ItemWasNotScannedMessage,
                SurveillanceType.CustomerSelectedAnotherItem => AppResources.CustomerSelectedAnotherItemMessage,
                _ => AppResources.Unknown
            };
        }

        /// <summary>
        /// Only a subset of types get their own push text; EmptyPaper, OfflineBank, PaperNearEmpty,
        /// CoverOpen, UnknownItem and ControlTriggered fall to the default message.
        /// </summary>
        public static string ConvertTypeToPushNotificationMessage(SurveillanceType type)
        {
            // The fallback here is PushNotificationMessageDefault, not AppResources.Unknown, so a
            // type with no case still gets a usable push text. This table also splits types that
            // share a message in ConvertTypeToMessage. For example, QuotaExceeded gets the message
            // AssistanceRequiredMessage but the push text PushNotificationMessageQuotaExceeded.
            // Likewise, BagDispenserEmpty and BagDispenserProblem share a message but get
            // PushNotificationMessageBagEmpty and PushNotificationMessageBagProblem.
            return type switch
            {
                SurveillanceType.AgeVerification => AppResources.PushNotificationMessageAgeControl,
                SurveillanceType.AlarmItem => AppResources.PushNotificationMessageAlarmItem,
                SurveillanceType.AssistanceRequired => AppResources.PushNotificationMessageAssistanceRequired,
                SurveillanceType.ItemNotForSale => AppResources.PushNotificationMessageItemNotForSale,
                SurveillanceType.SubstanceItems => AppResources.PushNotificationMessageSubstanceItems,
                SurveillanceType.VisualControl => AppResources.PushNotificationMessageRandomControl,
                SurveillanceType.ItemsControl => AppResources.PushNotificationMessageItemsControl,
                SurveillanceType.LowTotalControl => AppResources.PushNotificationMessageLowTotalControl,
                SurveillanceType.ArticleRemovalControl => AppResources.PushNotificationMessageArticleRemovalControl,
                SurveillanceType.EmployeeControl => AppResources.PushNotificationMessageEmployeeControl,
                SurveillanceType.InvalidFlight => AppResources.PushNotificationMessageInvalidFlight,
                SurveillanceType.QuotaExceeded => AppResources.PushNotificationMessageQuotaExceeded,
                SurveillanceType.ItemsNeedSealing => AppResources.PushNotificationMessageSealingRequired,
                SurveillanceType.SignatureRequired => AppResources.PushNotificationMessageSignatureRequired,
                SurveillanceType.BagDispenserEmpty => AppResources.PushNotificationMessageBagEmpty,
                SurveillanceType.BagDispenserProblem => AppResources.PushNotificationMessageBagProblem,
                SurveillanceType.ItemWasNotScanned => AppResources.PushNotificationMessageItemWasNotScanned,
                SurveillanceType.CustomerSelectedAnotherItem => AppResources.PushNotificationMessageCustomerSelectedAnotherItem,
                _ => AppResources.PushNotificationMessageDefault
            };
        }
    }
}

/*
 * Names the self-service monitor push-notification hub, builds the tag that addresses one store,
 * and lists which surveillance types are pushed.
 */
using SurveillanceService.Contract.Surveillance;
using System.Collections.Generic;

namespace SurveillanceService.Contract.PushNotifications
{
    /// <summary>
    /// NotificatedSurveillanceTypes is expression-bodied, so each read builds a new set of 18
    /// types, and a caller that changes its copy affects no other caller. Sale lifecycle types such
    /// as SaleStarted and SaleFinishedInfo are not in it, and neither are UnknownItem or the paper
    /// types.
    /// </summary>
    public class SelfServiceMonitorNotificationHub
    {
        public const string Name = "SelfServiceMonitor";

        /// <summary>
        /// Store 12 gives the tag "Store-12"; the number is written as it stands.
        /// </summary>
        public static string GetStoreNotificationTag(int storeNumber)
        {
            return $"Store-{storeNumber}";
        }

        /// <summary>
        /// Only these surveillance types should trigger push notifications, otherwise every single surveillance will trigger a push notification 
        /// </summary>
        public static HashSet<SurveillanceType> NotificatedSurveillanceTypes => new()
        { 
            SurveillanceType.AgeVerification,
            SurveillanceType.AlarmItem,
            SurveillanceType.AssistanceRequired,
            SurveillanceType.ItemNotForSale,
            SurveillanceType.SubstanceItems,
            SurveillanceType.VisualControl,
            SurveillanceType.ItemsControl,
            SurveillanceType.LowTotalControl,
            SurveillanceType.ArticleRemovalControl,
            SurveillanceType.EmployeeControl,
            SurveillanceType.InvalidFlight,
            SurveillanceType.ItemsNeedSealing,
            SurveillanceType.SignatureRequired,
            SurveillanceType.QuotaExceeded,
            SurveillanceType.BagDispenserEmpty,
            SurveillanceType.BagDispenserProblem,
            SurveillanceType.CustomerSelectedAnotherItem,
            SurveillanceType.ItemWasNotScanned
        };
    }
}

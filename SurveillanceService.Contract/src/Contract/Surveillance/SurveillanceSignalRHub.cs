/*
 * Names the surveillance SignalR hub and its subscriber group for each store; store 7 maps to
 * "SurveillanceSubscribers-7".
 */
namespace SurveillanceService.Contract.Surveillance
{
    public static class SurveillanceSignalRHub
    {
        public const string Name = "Surveillance";

        public static string GetStoreSubscriptionGroupName(int storeNumber)
        {
            return $"SurveillanceSubscribers-{storeNumber}";
        }
    }
}

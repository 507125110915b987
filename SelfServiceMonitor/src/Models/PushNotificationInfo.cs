using Newtonsoft.Json;

namespace SelfServiceMonitor.Models
{
    /// <summary>
    /// Payload model for a push notification; it carries only the correlation id.
    /// </summary>
    public class PushNotificationInfo
    {
        /// <summary>
        /// Gets or sets the correlationId for this notification push
        /// </summary>
        public string CorrelationId { get; set; }
    }
}

/*
 * Models a push notification template body whose notification and data sections sit together under
 * a single message object.
 */
namespace SelfServiceMonitorBackend.Contracts.NotificationHubAccessApi.FcmV1
{
    public class NotificationTemplateBodyFcmV1
    {
        public TemplateMessage Message { get; set; }
        
        public class TemplateMessage
        {
            public TemplateNotification Notification { get; set; }
            public TemplateData Data { get; set; }
        }
        
        public class TemplateNotification
        {
            public string Title { get; set; }
            public string Body { get; set; }
        }

        /// <summary>
        /// As in NotificationTemplateBodyFcm, data fields default to $(...) placeholder strings
        /// instead of concrete values.
        /// </summary>
        public class TemplateData
        {
            public string Message { get; set; } = "$(param1)";
            public string PosUnit { get; set; } = "$(posUnit)";
            public string CorellationId { get; set; } = "$(correlationId)";
        }
    }
}

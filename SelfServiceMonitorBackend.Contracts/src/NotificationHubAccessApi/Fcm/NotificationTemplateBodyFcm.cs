/*
 * Models a push notification template body: a title-and-body notification section plus a data
 * section.
 */
namespace SelfServiceMonitorBackend.Contracts.NotificationHubAccessApi.Fcm
{
    public class NotificationTemplateBodyFcm
    {
        public TemplateNotification Notification { get; set; }
        public TemplateData Data { get; set; }

        public class TemplateNotification
        {
            public string Title { get; set; }
            public string Body { get; set; }
        }

        /// <summary>
        /// Data fields default to $(...) placeholder strings, so a new instance carries
        /// placeholders rather than concrete values.
        /// </summary>
        public class TemplateData
        {
            public string Message { get; set; } = "$(param1)";
            public string PosUnit { get; set; } = "$(posUnit)";
            public string CorellationId { get; set; } = "$(correlationId)";
        }
    }
}

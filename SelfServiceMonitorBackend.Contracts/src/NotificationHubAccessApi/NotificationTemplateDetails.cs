/*
 * Carries the title and body text for a notification template.
 */
namespace SelfServiceMonitorBackend.Contracts.NotificationHubAccessApi
{
    public class NotificationTemplateDetails
    {
        public string Title { get; set; }
        public string Body { get; set;}
    }
}

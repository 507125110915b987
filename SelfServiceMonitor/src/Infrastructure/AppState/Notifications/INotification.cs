/*
 * A notification that handles itself through the notification service and flags whether it was
 * handled and should then be removed.
 */
using System.Threading.Tasks;
using SelfServiceMonitor.Infrastructure.NotificationService;

namespace SelfServiceMonitor.Infrastructure.AppState.Notifications
{
    public interface INotification
    {
        bool Handled { get; set; }
        Task Handle(INotificationService notificationService);
        bool RemoveWhenHandled { get; set; }

    }
}

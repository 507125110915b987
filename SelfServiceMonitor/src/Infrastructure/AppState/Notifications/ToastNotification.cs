/*
 * A toast that can sit in the app's notification list; Handle marks it handled before the
 * notification service shows it, so it counts as handled even if showing fails.
 */
using System.Threading.Tasks;
using Mobile.Xamarin.Controls.PosPage.Toast;
using SelfServiceMonitor.Infrastructure.NotificationService;

namespace SelfServiceMonitor.Infrastructure.AppState.Notifications
{
    public class ToastNotification : Toast, INotification
    {
        public bool Handled { get; set; }
        public bool RemoveWhenHandled { get; set; } = true;

        public ToastNotification()
        {
        }

        public async Task Handle(INotificationService notificationService)
        {
            Handled = true;
            await notificationService.ShowToast(this);
        }
    }
}

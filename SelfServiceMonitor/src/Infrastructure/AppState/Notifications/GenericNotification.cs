/*
 * Notification shown as a dismissable alert, whose answer callers await through UserAction. Handle
 * marks it handled, falls back to the generic error title and message when either is empty, shows
 * the alert on the main thread and completes UserAction with the user's choice.
 */
using System.Threading;
using System.Threading.Tasks;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Resources;
using Xamarin.Forms;

namespace SelfServiceMonitor.Infrastructure.AppState.Notifications
{
    public class GenericNotification : INotification
    {
        public bool Handled { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Accept { get; set; } = string.Empty;
        public string Cancel { get; set; } = AppResources.Close;
        public bool RemoveWhenHandled { get; set; } = true;
        /// <summary>
        /// Created once per notification; TrySetResult keeps only the first answer if Handle runs
        /// more than once.
        /// </summary>
        public TaskCompletionSource<bool?> UserAction { get; }
        public CancellationToken CancellationToken { get; set; }

        public GenericNotification()
        {
            UserAction = new TaskCompletionSource<bool?>();
        }

        public async Task Handle(INotificationService notificationService)
        {
            Handled = true;
            var title = !string.IsNullOrEmpty(Title) ? Title : AppResources.GenericErrorTitle;
            var message = !string.IsNullOrEmpty(Message) ? Message : AppResources.GenericErrorMessage;
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                // The first await gets the alert handle and the second waits for the user's
                // answer.
                var result = await (await notificationService.DisplayDismissableAlert(title, message, Accept, Cancel)).Result;
                UserAction.TrySetResult(result);
            });

        }
    }
}

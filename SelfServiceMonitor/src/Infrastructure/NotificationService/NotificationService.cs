/*
 * Routes user-facing notifications. Plain alerts go to the main page, and dismissable alerts go to
 * an injected dialog service on the main thread. Bottom sheets go through the page model of the
 * current bottom sheet, and toasts go to a static handler. Button captions are upper-cased with
 * the invariant culture before display, and null captions stay null. DisplayAlertWithAction runs a
 * cancellable action alongside a dismissable alert and links them, so finishing either one ends
 * the other.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Mobile.Xamarin.Controls.BottomSheet;
using Mobile.Xamarin.Controls.PosPage.Toast;
using Mobile.Xamarin.FreshMvvm.PageModels;
using Mobile.Xamarin.Infrastructure;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.PageModels;
using Xamarin.Forms;

namespace SelfServiceMonitor.Infrastructure.NotificationService
{
    public class NotificationService : INotificationService
    {
        private readonly IDismissableAlertDialogService _dismissableAlertDialogService;

        public NotificationService(IDismissableAlertDialogService dismissableAlertDialogService)
        {
            _dismissableAlertDialogService = dismissableAlertDialogService;
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            // Application.Current.MainPage must be set when this is called.
            return Application.Current.MainPage.DisplayAlert(title, message, cancel?.ToUpperInvariant());
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, accept?.ToUpperInvariant(), cancel?.ToUpperInvariant());
        }

        public Task<IDismissableAlert> DisplayDismissableAlert(string title, string message, string cancel)
        {
            // One button only: the alert has no accept caption.
            return DisplayDismissableAlert(title, message, null, cancel);
        }

        public Task<IDismissableAlert> DisplayDismissableAlert(string title, string message, string accept, string cancel)
        {
            // Marshals to the UI thread so background callers can show the dialog. The returned
            // task completes with the alert handle when Show's task completes.
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                return await _dismissableAlertDialogService.Show(title, message, accept?.ToUpperInvariant(), cancel?.ToUpperInvariant());
            });
        }

        public async Task<(IDismissableAlert alert, Task<AlertWithActionResult<T>> resultTask)> DisplayAlertWithAction<T>(string title, string message, string accept, string cancel, Func<CancellationToken, Task<T>> action)
        {
            CancellationTokenSource actionCancelationTokenSource = new CancellationTokenSource();
            // The action starts before the alert is shown, so it runs while the dialog opens. Its
            // token is cancelled only when the alert produces a result.
            Task<T> actionTask = action(actionCancelationTokenSource.Token);

            // DisplayDismissableAlert upper-cases the captions again, which leaves already
            // upper-cased text unchanged.
            var alert = await DisplayDismissableAlert(title, message, accept?.ToUpperInvariant(), cancel?.ToUpperInvariant());

            async Task<AlertWithActionResult<T>> task()
            {
                // Finishing the action hides the alert, and a result from the alert cancels the
                // action. ContinueWith runs on any completion, so a faulted or cancelled action
                // still hides the alert. WhenAll returns only after both the action and the alert
                // result have completed.
                await Task.WhenAll(actionTask.ContinueWith(x => alert.Hide()), alert.Result.ContinueWith(x => actionCancelationTokenSource.Cancel()));
                // By this point alert.Result has completed and Cancel has already run, so no later
                // call reaches the disposed source.
                actionCancelationTokenSource.Dispose();

                return new AlertWithActionResult<T>
                {
                    ActionResult = await actionTask,
                    AlertResult = await alert.Result
                };
            }

            // Task.Run starts the wait on the thread pool, so the caller gets the alert handle at
            // once and can await the combined result separately.
            return (alert, Task.Run(task));
        }

        public async Task ShowBottomSheet<T>(Action<T> setPageModel = null) where T : BottomSheetBasePageModel
        {
            // The new sheet is pushed from the page model of the bottom sheet currently shown,
            // which must be a BottomSheetContentPage bound to a BasePageModel.
            if(BottomSheetService.CurrentBottomSheetPage is BottomSheetContentPage bottomSheetContentPage && bottomSheetContentPage.BindingContext is BasePageModel bottomSheetPageModel)
            {
                await bottomSheetPageModel.CoreMethods.PushBottomSheetPageModel(setPageModel, true);
                return;
            }

            throw new Exception("Calling page must be a BottomSheetContentPage");
        }

        public async Task ShowToast(IToast toastNotification)
        {
            // With no registered handler, the toast is skipped.
            if (ToastNotificationService.Handler != null)
                await ToastNotificationService.Handler.ShowToast(toastNotification);
        }
    }
}

/*
 * User-facing notifications: plain alerts with one button or an accept/cancel choice, dismissable
 * alerts that return a handle, alerts that run a cancellable action, bottom sheets whose page
 * model can be set first, and toasts.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Mobile.Xamarin.Controls.PosPage.Toast;
using Mobile.Xamarin.Infrastructure;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.PageModels;

namespace SelfServiceMonitor.Infrastructure.NotificationService
{
    public interface INotificationService
    {
        Task DisplayAlert(string title, string message, string cancel);
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
        Task<IDismissableAlert> DisplayDismissableAlert(string title, string message, string cancel);
        Task<IDismissableAlert> DisplayDismissableAlert(string title, string message, string accept, string cancel);
        /// <summary>
        /// Returns the alert handle together with a task for the action's result, so the caller can
        /// hide or update the alert while awaiting the action.
        /// </summary>
        Task<(IDismissableAlert alert, Task<AlertWithActionResult<T>> resultTask)> DisplayAlertWithAction<T>(string title, string message, string accept, string cancel, Func<CancellationToken, Task<T>> action);
        Task ShowBottomSheet<T>(Action<T> setPageModel = null) where T : BottomSheetBasePageModel;
        Task ShowToast(IToast toastNotification);
    }
}

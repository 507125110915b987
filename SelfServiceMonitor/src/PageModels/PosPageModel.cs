/*
 * Base page model that, while its view is visible, listens to the shared app-state notification
 * collection and presents newly added notifications. On each add, it picks the first unhandled
 * item among those added and pauses the scanner while that notification handles itself. It then
 * optionally removes the notification from the collection. Finally, it runs the derived page's
 * AfterNotificationHandled hook if the notification reports handled.
 */
using Mobile.Xamarin.FreshMvvm.PageModels;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.DeviceService;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.AppState.Notifications;

namespace SelfServiceMonitor.PageModels
{
  /// <summary>
  /// Base PageModel used for the app's pages
  /// </summary>
  public class PosPageModel : BasePageModel
  {
    protected readonly IAppService _appService;

    protected readonly IScannerDeviceService _deviceService;

    protected readonly INotificationService _notificationService;


    private readonly IAppState _appState;


    /// <summary>
    /// The PosPageModel constructor
    /// </summary>
    public PosPageModel(IAppService appService,
      IScannerDeviceService deviceService, 
      INotificationService notificationService, IAppState appState) 
      : base(appService, deviceService)
    {
      _appService = appService;
      _deviceService = deviceService;
      _notificationService = notificationService;
      _appState = appState;
    }


    protected override void ViewIsAppearing(object sender, EventArgs e)
    {
      base.ViewIsAppearing(sender, e);
      // Attached only while visible so hidden pages do not react; it must stay paired with the
      // removal in ViewIsDisappearing.
      _appState.Notifications.CollectionChanged += HandleNotifications;
    }

    protected override void ViewIsDisappearing(object sender, EventArgs e)
    {
      _appState.Notifications.CollectionChanged -= HandleNotifications;
      base.ViewIsDisappearing(sender, e);
    }

    /// <summary>
    /// Optional hook set by derived page models; it is awaited only after a notification ends up
    /// handled.
    /// </summary>
    protected Func<Task> AfterNotificationHandled { get; set; }

    protected virtual void HandleNotifications(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Removals, moves, replacements and resets are ignored.
      if (e.Action != NotifyCollectionChangedAction.Add)
        return;

      var items = e.NewItems.Cast<INotification>();
      PerformNotificationToUser(items);
    }

    protected void PerformNotificationToUser(IEnumerable<INotification> items)
    {
      // Runs on the main thread because handling shows UI; at most one notification is shown per
      // call, even if several were added together.
      _deviceService.BeginInvokeOnMainThread(async () =>
      {
        var notification = items
          .FirstOrDefault(n => n.Handled == false);

        if (notification != null)
        {
          _deviceService.SuspendScanner();
          await notification.Handle(_notificationService);
          _deviceService.ResumeScanner();

          // This removal raises CollectionChanged with a Remove action, which HandleNotifications
          // ignores.
          if (notification.RemoveWhenHandled)
          {
            _appState.Notifications.Remove(notification);
          }

          if (notification.Handled && AfterNotificationHandled != null)
          {
            await AfterNotificationHandled();
          }
        }
      });
    }
  }
}

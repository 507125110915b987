/*
 * Records in shared app state that the alarm log page is showing. When the view appears, it sets
 * the open page to AlarmLog. When the view disappears, it resets that state to null. All four
 * services go to the PosPageModel base, and the app state is also kept locally for these two
 * handlers.
 */
using System;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.DeviceService;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Models;
using Xamarin.CommunityToolkit.Extensions;

namespace SelfServiceMonitor.PageModels
{
    public class AlarmLogPageModel : PosPageModel
    {
        private readonly IAppState _appState;

        public PosUnitRow PosUnit { get; set; } = default!;

        public AlarmLogPageModel(
            IAppService appService,
            IScannerDeviceService deviceService,
            INotificationService notificationService,
            IAppState appState) :
            base(appService, deviceService, notificationService, appState)
        {
            _appState = appState;
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            _appState.OpenPageModel.Set(new CurrentOpenPageModel
            {
                OpenPageModel = Models.Enums.PageModel.AlarmLog
            });
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            // Null is what marks that no tracked page is open once this view leaves.
            _appState.OpenPageModel.Set(null!);
        }
    }
}

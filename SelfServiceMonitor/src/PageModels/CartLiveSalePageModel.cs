/*
 * Shows one lane's live sale. The PosUnitRow pushed as init data becomes PosUnit, and its sale
 * history starts loading in the background. On each appearance the app state records the
 * live-sales view as the open page, and a LiveSaleService starts streaming. That service is built
 * on the first appearance and reused afterwards. On disappearance the open page is cleared and the
 * stream stops. The item layout comes from the stored choice and is saved again whenever the
 * selector changes. Taps on an item or a previous receipt open the same bottom sheet with the
 * tapped object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using Mobile.Xamarin.Controls.PosPage.Toast;
using Mobile.Xamarin.Infrastructure.AppColors;
using Mobile.Xamarin.Models;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.DeviceService;
using SelfServiceMonitor.Infrastructure.LiveSaleService;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Models.PosApi;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Services.SurvellianceService;
using SelfServiceMonitorBackend.Contracts.SalesHistoryApi;
using Xamarin.Forms;

namespace SelfServiceMonitor.PageModels
{
    /// <summary>
    /// The live view of one lane's sale (opened with the lane's PosUnitRow): while it is shown the
    /// lane streams its POS log into the lane's receipt, the items show compressed or expanded (the
    /// choice is remembered), a tapped item or previous receipt opens in a sheet, and the lane's
    /// control buttons answer its requests. The lane's inactivity timeout closes it.
    /// </summary>
    public class CartLiveSalePageModel : PosPageModel
    {
        private readonly IAppState _appState;
        private readonly ISurvellianceServiceClient _surveillanceServiceClient;
        /// <summary>
        /// This is null until the first appearance. After that it is kept, so coming back from a
        /// sheet restarts the same service instead of building a second one.
        /// </summary>
        private LiveSaleService _liveSaleService;

        public CartLiveSalePageModel(IAppService appService, IScannerDeviceService deviceService, INotificationService notificationService, IAppState appState,
            ISurvellianceServiceClient surveillanceServiceClient, IApplicationProperties properties)
            : base(appService, deviceService, notificationService, appState)
        {
            _appState = appState;
            _surveillanceServiceClient = surveillanceServiceClient;
            ViewTypeSelector = new CartLiveViewTypeSelector
            {
                ViewType = properties.GetProperty(ApplicationPropertyKeys.SelectedViewTypeLiveSaleView, CartLiveViewType.Expanded)
            };
            // The save runs in the background; the selector's second argument is ignored.
            ViewTypeSelector.OnViewTypeChange = (viewType, _) => properties.SetProperty(ApplicationPropertyKeys.SelectedViewTypeLiveSaleView, viewType).SafeFireAndForget();
            CustomHeaderButtons = new List<ButtonModel> { ViewTypeSelector };
            // Both tap commands push the same sheet model; only its init data differs, an Item
            // here and a PosReceipt below.
            ItemTappedCommand = new Command<Item>(item => CoreMethods.PushBottomSheetPageModel<BottomSheetReceiptItemPageModel>(item).SafeFireAndForget());
            PreviousReceiptTappedCommand = new Command<PosReceipt>(receipt => CoreMethods.PushBottomSheetPageModel<BottomSheetReceiptItemPageModel>(receipt).SafeFireAndForget());
        }

        public PosUnitRow PosUnit { get; private set; }

        public List<ButtonModel> CustomHeaderButtons { get; }

        public CartLiveViewTypeSelector ViewTypeSelector { get; }

        public ImageSource MemberIcon { get; } = IconsFactory.CreateImageSource(IconsFactory.AccountBox, AppColors.Instance.Icon);

        public ICommand ItemTappedCommand { get; }

        public ICommand PreviousReceiptTappedCommand { get; }

        public override void Init(object initData)
        {
            base.Init(initData);
            // initData must be a PosUnitRow. Any other type throws an InvalidCastException here.
            PosUnit = (PosUnitRow)initData;
            PosUnit.LoadSaleHistory().SafeFireAndForget();
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // The monitor's ObservedPosUnit checks this value to learn that a live-view page is
            // showing.
            _appState.OpenPageModel.Set(new CurrentOpenPageModel { OpenPageModel = Models.Enums.PageModel.LiveSalesView });
            _liveSaleService ??= new LiveSaleService(_surveillanceServiceClient, PosUnit, CoreMethods)
            {
                // The receipt on screen stays as it was.
                OnPosLogError = _ => _notificationService.ShowToast(new Toast { Text = AppResources.GenericErrorTitle }).SafeFireAndForget()
            };
            // This runs on every appearance, including a return from a bottom sheet, so the stream
            // stopped on disappearing starts again.
            _liveSaleService.StartViewingLiveSale().SafeFireAndForget();
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            // This is cleared first, so the monitor stops reporting this lane as observed.
            _appState.OpenPageModel.Set(null);
            // The null check covers a page that goes away without ever having appeared.
            _liveSaleService?.StopViewingLiveSale().SafeFireAndForget();
            base.ViewIsDisappearing(sender, e);
        }
    }
}

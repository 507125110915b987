/*
 * Builds the monitor's lane grid once, on the first appearance, and passes itself to the grid as
 * the ILiveSaleService, so the grid can ask for ObservedPosUnit. StartMonitoring loads the store
 * configuration, registers the grid's handlers with the surveillance hub and connects. Only after
 * that does it publish the grid and fill it. Grid taps, tapped push notifications and
 * ViewSaleMessage route a lane to the side tab on a horizontal tablet; otherwise they open a
 * bottom sheet or the live-sale page. Setting CurrentlyOpenLiveSale stops the old LiveSaleService
 * and starts a new one for the new lane. Arrange-menu choices are saved to the application
 * properties and then applied to the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using FreshMvvm;
using Microsoft.Extensions.Logging;
using Mobile.Xamarin.Infrastructure.AppColors;
using Mobile.Xamarin.Interfaces;
using Mobile.Xamarin.Models;
using SelfServiceMonitor.Controls;
using SelfServiceMonitor.Helpers;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.DeviceService;
using SelfServiceMonitor.Infrastructure.LiveSaleService;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Services.AuthenticationService;
using SelfServiceMonitor.Services.CacheService;
using SelfServiceMonitor.Services.SaleHistoryService;
using SelfServiceMonitor.Services.SurveillanceService;
using SelfServiceMonitor.Services.SurvellianceService;
using SelfServiceMonitorBackend.Client.ConfigurationApi;
using SelfServiceMonitorBackend.Contracts.ConfigurationApi;
using SurveillanceService.Contract.Common;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelfServiceMonitor.PageModels
{
    /// <summary>
    /// The monitor: the grid of the store's lanes, fed by the backend's configuration and cached
    /// controls and by the surveillance hub, the arrange menu, a lane's sheet on tap, and the side
    /// tab with the lane whose sale is watched. It is the live-sale holder the grid asks which lane
    /// must not be dropped.
    /// </summary>
    public class SelfServiceMonitorPageModel : PosPageModel, ILiveSaleService
    {
        /// <summary>
        /// This key is used for every handler this page registers with the surveillance service.
        /// </summary>
        private const string HandlerId = nameof(SelfServiceMonitorPageModel);
        private readonly IAppState _appState;
        private readonly ISurveillanceServiceClient _surveillanceService;
        private readonly ISaleHistoryService _saleHistoryService;
        private readonly ILoadingIndicatorService _loadingIndicatorService;
        private readonly ICacheService _cacheService;
        private readonly IApplicationProperties _properties;
        private readonly ILoggerFactory _loggerFactory;
        private readonly IConfigurationApiClient _configurationApiClient;
        private readonly MainPageViewTypeSelector _viewTypeSelector = new MainPageViewTypeSelector();
        private PosUnitsGridModel _posUnitsGrid;
        /// <summary>
        /// This is the side tab's lane. _sideTabLiveSale is owned by the CurrentlyOpenLiveSale
        /// setter and streams that lane.
        /// </summary>
        private PosUnitRow _currentlyOpenLiveSale;
        private LiveSaleService _sideTabLiveSale;
        /// <summary>
        /// This is the lane last pushed as a live-sale page. ObservedPosUnit reads it only while
        /// the app state shows that page as open.
        /// </summary>
        private PosUnitRow _liveSalePagePosUnit;
        /// <summary>
        /// This client drives the LiveSaleService instances and logout. _surveillanceService
        /// carries the grid's handlers and the live-sale requests.
        /// </summary>
        private readonly ISurvellianceServiceClient _survellianceServiceClient;
        private string _initials;
        /// <summary>
        /// This guards StartMonitoring so that it runs once per instance.
        /// </summary>
        private bool _started;

        public SelfServiceMonitorPageModel(IAppService appService, IScannerDeviceService deviceService, INotificationService notificationService, IAppState appState,
            ISurveillanceServiceClient surveillanceService, ISaleHistoryService saleHistoryService, ILoadingIndicatorService loadingIndicatorService,
            ICacheService cacheService, IApplicationProperties properties, ILoggerFactory loggerFactory, IConfigurationApiClient configurationApiClient,
            IAuthenticationService authenticationService, ISurvellianceServiceClient survellianceServiceClient, IPushNotificationHubClient pushNotificationHubClient)
            : base(appService, deviceService, notificationService, appState)
        {
            _appState = appState;
            _surveillanceService = surveillanceService;
            _saleHistoryService = saleHistoryService;
            _loadingIndicatorService = loadingIndicatorService;
            _cacheService = cacheService;
            _properties = properties;
            _loggerFactory = loggerFactory;
            _configurationApiClient = configurationApiClient;
            _survellianceServiceClient = survellianceServiceClient;

            // With nothing stored, the defaults are Priority grouping and two columns.
            _viewTypeSelector.MonitorGroupViewType = properties.GetProperty(ApplicationPropertyKeys.SelectedViewTypeMonitorView, MonitorGroupViewType.Priority);
            _viewTypeSelector.HorizontalViewType = properties.GetProperty(ApplicationPropertyKeys.SelectedHorizontalView, HorizontalViewType.TwoColumns);
            _viewTypeSelector.OnMonitorGroupViewTypeChange = (viewType, _) => OnMonitorGroupViewTypeChange(viewType).SafeFireAndForget();
            _viewTypeSelector.OnHorizontalViewTypeChange = (viewType, _) => OnHorizontalViewTypeChange(viewType).SafeFireAndForget();
            CustomHeaderButtons = new List<ButtonModel> { _viewTypeSelector };

            RefreshList = new FreshAwaitCommand((param, completion) =>
            {
                PosUnitsGrid?.RefreshViewCommand.Execute(param);
                // The completion is set as soon as Execute returns; it does not wait for the
                // grid's refresh to finish.
                completion.SetResult(true);
            });
            // Until StartMonitoring publishes the grid, these forwarders do nothing.
            TappedPosUnitGroup = new Command(param => PosUnitsGrid?.TappedPosUnitGroup.Execute(param));
            TappedPosUnitRow = new Command(param => PosUnitsGrid?.TappedPosUnitRowCommand.Execute(param));
            CloseSideTabCommand = new Command(() => CurrentlyOpenLiveSale = null);
            // A tapped push notification brings up the lane with that request.
            appState.PushNotificationInfo.StateChangedEvent += (sender, pushed) => OpenPosUnit(PosUnitsGrid?.GetPosUnitRow(pushed.State?.CorrelationId));
            MessagingCenter.Subscribe<PosUnitRow>(this, SurveillanceControlActionsBuilder.ViewSaleMessage, posUnitRow =>
            {
                // Only a lane of this grid (a monitor of an earlier sign-in stays subscribed).
                if (AllPosUnits?.Any(group => group.Contains(posUnitRow)) != true)
                {
                    return;
                }

                // Any open sheet, such as the lane's sheet that sent this message, is closed
                // first.
                CoreMethods.PopBottomSheetPageModel().SafeFireAndForget();
                // A tablet held horizontally shows the sale in the side tab; otherwise its page opens.
                if (DeviceInfo.Idiom == DeviceIdiom.Tablet && DeviceHelper.IsHorizontalOrientation)
                {
                    CurrentlyOpenLiveSale = posUnitRow;
                    return;
                }

                // The lane is remembered so ObservedPosUnit can report it while
                // CartLiveSalePageModel is the open page.
                _liveSalePagePosUnit = posUnitRow;
                CoreMethods.PushPageModel<CartLiveSalePageModel>(posUnitRow).SafeFireAndForget();
            });
            AskLogoutCommand = new FreshAwaitCommand(async (param, completion) =>
            {
                if (await _notificationService.DisplayAlert(AppResources.Logout, AppResources.LogoutConfirm, AppResources.Yes, AppResources.Cancel))
                {
                    await LogoutHandler.LogOut(authenticationService, appState, survellianceServiceClient, pushNotificationHubClient, CoreMethods, notificationService);
                }

                // The completion is set whether the user confirmed or cancelled.
                completion.SetResult(true);
            });
        }

        /// <summary>
        /// ViewIsAppearing raises a change for this property, because the store can change while
        /// the page is hidden.
        /// </summary>
        public string Title => _appState.CurrentStore.Get()?.Name ?? AppResources.SelfServiceMonitorTitle;

        public List<ButtonModel> CustomHeaderButtons { get; }

        public string Initials
        {
            get => _initials;
            set => SetProperty(ref _initials, value);
        }

        public PosUnitsGridModel PosUnitsGrid
        {
            get => _posUnitsGrid;
            // AllPosUnits and NumberOfPosUnitColumns read through the grid, so replacing it raises
            // both.
            private set => SetProperty(ref _posUnitsGrid, value, onChanged: () =>
            {
                RaisePropertyChanged(nameof(AllPosUnits));
                RaisePropertyChanged(nameof(NumberOfPosUnitColumns));
            });
        }

        public ObservableRangeCollection<PosUnitGroup> AllPosUnits => PosUnitsGrid?.PosUnitsGroups;

        public int NumberOfPosUnitColumns
        {
            // This reads as 1 before the grid exists, and a set is ignored until then.
            get => PosUnitsGrid?.NumberOfPosUnitColumns ?? 1;
            set => PosUnitsGrid?.SetNumberOfColumns(value);
        }

        /// <summary>
        /// The lane shown in the side tab (its sale, alarm log and controls), or null.
        /// </summary>
        public PosUnitRow CurrentlyOpenLiveSale
        {
            get => _currentlyOpenLiveSale;
            set
            {
                // When SetProperty reports no change, the running stream is left as it is.
                if (!SetProperty(ref _currentlyOpenLiveSale, value, onChanged: () => RaisePropertyChanged(nameof(ShouldShowLiveSale))))
                {
                    return;
                }

                // The side tab's lane streams its sale while it is shown; its inactivity closes the tab.
                _sideTabLiveSale?.StopViewingLiveSale().SafeFireAndForget();
                // The old stream is stopped before a new one is built. A null value closes the tab
                // without a new service. CloseView sets the lane to null, which comes back through
                // this setter and stops the stream.
                _sideTabLiveSale = value == null ? null : new LiveSaleService(_survellianceServiceClient, value, CoreMethods)
                {
                    CloseView = () =>
                    {
                        CurrentlyOpenLiveSale = null;
                        return Task.CompletedTask;
                    }
                };
                _sideTabLiveSale?.StartViewingLiveSale().SafeFireAndForget();
            }
        }

        public bool ShouldShowLiveSale => CurrentlyOpenLiveSale != null;

        /// <summary>
        /// The lane in the side tab, or the one whose live-view page is shown.
        /// </summary>
        public PosUnitRow ObservedPosUnit => CurrentlyOpenLiveSale
            ?? (_appState.OpenPageModel.Get()?.OpenPageModel == Models.Enums.PageModel.LiveSalesView ? _liveSalePagePosUnit : null);

        public ImageSource CloseIcon { get; } = IconsFactory.CreateImageSource(IconsFactory.Close, AppColors.Instance.Icon);

        public ICommand RefreshList { get; }
        public ICommand TappedPosUnitGroup { get; }
        public ICommand TappedPosUnitRow { get; }
        public ICommand CloseSideTabCommand { get; }
        public ICommand AskLogoutCommand { get; }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            var user = _appState.UserDetails.Get();
            // Initials are null only when both names are null.
            Initials = user?.FirstName == null && user?.LastName == null ? null : user.Initials.Trim();
            RaisePropertyChanged(nameof(Title));

            // Later appearances, such as a return from the live-sale page, refresh only the
            // initials and the title.
            if (!_started)
            {
                _started = true;
                StartMonitoring().SafeFireAndForget();
            }
        }

        /// <summary>
        /// Loads the store's layout, connects to the hub with this page's handlers, then fills the
        /// grid from the backend's cache.
        /// </summary>
        private async Task StartMonitoring()
        {
            // Passing this page lets the grid ask for ObservedPosUnit. Grid clicks go to
            // OpenPosUnit.
            var grid = new PosUnitsGridModel(_appState, _surveillanceService, _saleHistoryService, _loadingIndicatorService, CoreMethods, _cacheService, _properties, _loggerFactory, this)
            {
                ViewType = _viewTypeSelector.MonitorGroupViewType,
                OnPosUnitClicked = OpenPosUnit
            };
            // NumberOfPosUnitColumns reads through the grid, so the grid's own column changes are
            // raised again here.
            grid.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(PosUnitsGridModel.NumberOfPosUnitColumns))
                    RaisePropertyChanged(nameof(NumberOfPosUnitColumns));
            };

            // The indicator covers the configuration load, handler registration and connection
            // start. It is disposed when the block ends, even on an exception.
            using (_loadingIndicatorService.CreateLoadingIndicator(show: true))
            {
                await LoadConfiguration();
                // The request handler wraps the synchronous processing in a completed task. The
                // response and status handlers take the grid method directly.
                _surveillanceService.AddRequestHandler(HandlerId, request =>
                {
                    grid.ProcessSurveillanceMessage(request);
                    return Task.CompletedTask;
                });
                _surveillanceService.AddResponseHandler(HandlerId, grid.ProcessSurveillanceMessage);
                _surveillanceService.AddPosStatusHandler(HandlerId, grid.ProcessSurveillanceMessage);
                // After a reconnect the whole grid is rebuilt, because messages may have been
                // missed.
                _surveillanceService.AddReconnectedHandler(HandlerId, _ => grid.RefreshView());
                // A stop (logout) closes the connection without an error: no prompt then.
                _surveillanceService.ApplyDisconnectedHandler(HandlerId, e => e == null ? Task.CompletedTask : _surveillanceService.ShowSignalRNotConnectedError());
                await _surveillanceService.StartAsync();
            }

            // The grid is published only once the connection has started. If anything above
            // throws, PosUnitsGrid stays null, and StartMonitoring is not run again because
            // _started is already true.
            PosUnitsGrid = grid;
            await grid.RefreshView();
            // The chosen column count is applied after the grid has been filled.
            SetHorizontalViewType();
        }

        private async Task LoadConfiguration()
        {
            try
            {
                // A missing current store also throws inside this try, so it ends in the catch as
                // well.
                _appState.Configuration.Set(await _configurationApiClient.GetConfiguration(_appState.CurrentStore.Get().StoreNo));
            }
            catch (Exception e)
            {
                // Without the store's layout the lanes are arranged as they report in.
                _loggerFactory.CreateLogger<SelfServiceMonitorPageModel>().LogError(e, "The store's configuration could not be read");
                // An empty Configuration is set rather than null, so readers always find an
                // object.
                _appState.Configuration.Set(new Configuration());
            }
        }

        private void OpenPosUnit(PosUnitRow posUnitRow)
        {
            // Null rows and rows with a negative PosNumber are ignored.
            if (posUnitRow == null || posUnitRow.PosNumber < 0)
            {
                return;
            }

            // A tablet held horizontally shows the lane in the side tab; otherwise its sheet opens.
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet && DeviceHelper.IsHorizontalOrientation)
            {
                CurrentlyOpenLiveSale = posUnitRow;
                return;
            }

            CoreMethods.PushBottomSheetPageModel<BottomSheetPosUnitPageModel>(posUnitRow).SafeFireAndForget();
        }

        private async Task OnMonitorGroupViewTypeChange(MonitorGroupViewType viewType)
        {
            // The choice is saved even before the grid exists. The selector already holds it, and
            // StartMonitoring reads it when it builds the grid.
            await _properties.SetProperty(ApplicationPropertyKeys.SelectedViewTypeMonitorView, viewType);
            if (PosUnitsGrid == null)
            {
                return;
            }

            PosUnitsGrid.UpdateViewType(viewType);
            // A store layout places the lanes itself: the grid is built again in it.
            if (PosUnitsGrid.IsUsingStaticLayout)
            {
                await PosUnitsGrid.RefreshView();
            }
        }

        private async Task OnHorizontalViewTypeChange(HorizontalViewType viewType)
        {
            await _properties.SetProperty(ApplicationPropertyKeys.SelectedHorizontalView, viewType);
            SetHorizontalViewType();
        }

        /// <summary>
        /// Applies the chosen column count (a tablet held upright uses one column).
        /// </summary>
        public void SetHorizontalViewType()
        {
            // The column count passed is the enum's numeric value plus one, so a member whose
            // value is 0 gives one column.
            PosUnitsGrid?.UpdateOrientation((int)_viewTypeSelector.HorizontalViewType + 1);
        }

        /// <summary>
        /// These ILiveSaleService members act only for the side tab's lane; with no side tab they
        /// return a completed task.
        /// </summary>
        public Task StartViewingLiveSale()
            => CurrentlyOpenLiveSale == null ? Task.CompletedTask : _surveillanceService.SendStartLiveSaleRequest(ToPosUnit(CurrentlyOpenLiveSale));

        public Task StopViewingLiveSale()
            => CurrentlyOpenLiveSale == null ? Task.CompletedTask : _surveillanceService.SendStopLiveSaleRequest(ToPosUnit(CurrentlyOpenLiveSale));

        /// <summary>
        /// Only the four identifying fields are copied into the request.
        /// </summary>
        private static PosUnit ToPosUnit(PosUnitRow row)
            => new PosUnit { StoreNumber = row.StoreNumber, PosNumber = row.PosNumber, PosName = row.PosName, GroupName = row.GroupName };
    }
}

/*
 * Holds the live state of one self-service lane and keeps it in step with surveillance messages.
 * Each constructor goes through the PosUnit one, which sets the lane's identity and its own action
 * buttons; the status and request constructors then hand their message to the matching handler.
 * The message handlers first refresh identity, cart and totals. HandleNewRequest and
 * HandleResponseForRequest also move requests between the open buttons and the inactive log, and
 * they and HandleInactiveRequest recompute Status through UpdateStatus. A pending sale-finished
 * request is kept apart from the buttons, so the ForceControl command can answer it instead of
 * sending a new request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using Mobile.Xamarin.FreshMvvm.CoreMethods;
using Mobile.Xamarin.Interfaces;
using SelfServiceMonitor.Controls;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Services.SaleHistoryService;
using SelfServiceMonitor.Services.SurveillanceService;
using SelfServiceMonitorBackend.Contracts.SalesHistoryApi;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelfServiceMonitor.Models
{
    /// <summary>
    /// One POS lane in the monitor grid: its sale, its open surveillance requests (one control
    /// button each, oldest first, followed by the lane's own actions), the answered and inactive
    /// requests of the sale (the alarm log), and the commands of the tablet side tab.
    /// </summary>
    public class PosUnitRow : ObservableObject
    {
        private readonly ISurveillanceServiceClient _surveillanceService;
        private readonly ICustomPageModelCoreMethods _coreMethods;
        private readonly ILoadingIndicatorService _loadingIndicatorService;
        private readonly IAppState _appState;
        private readonly ISaleHistoryService _saleHistoryService;
        /// <summary>
        /// Created per row in the constructor; it makes both the lane's own action buttons and the
        /// button for each request.
        /// </summary>
        private readonly ISurveillanceControlActionsBuilder _controlActionsBuilder;

        private int _posNumber;
        private string _posName;
        private string _groupName;
        private int _storeNumber;
        private PosUnitStatus _status;
        private bool _waitingForAction;
        private int _numberOfItems;
        private decimal _saleTotal;
        private string _cartId;
        private string _memberNumber;
        private Models.PosApi.Receipt _currentReceipt;
        private bool _isControlTrigger;
        private bool _isAlarmLogOpen;
        /// <summary>
        /// Set together with _openControlRequest through ShowControl.
        /// </summary>
        private SurveillanceControlAction _openControl;
        /// <summary>
        /// Lets CloseControl tell whether the side tab shows the request being closed; it is
        /// compared by reference.
        /// </summary>
        private SurveillanceRequest _openControlRequest;
        /// <summary>
        /// The sale-finished request that offered a control choice and has no answer yet; it is
        /// cleared by its response or by a new cart.
        /// </summary>
        private SurveillanceRequest _saleFinished;
        private SaleHistory _saleHistory;
        private bool _isSaleHistoryOffline;

        public PosUnitRow(SurveillancePosStatus posStatus, ISurveillanceServiceClient surveillanceService, ICustomPageModelCoreMethods coreMethods, ILoadingIndicatorService loadingIndicatorService, IAppState appState, ISaleHistoryService saleHistoryService)
            : this(posStatus.PosUnit, surveillanceService, coreMethods, loadingIndicatorService, appState, saleHistoryService)
        {
            // The chained constructor has already applied the PosUnit; this also takes the cart
            // and sale totals from the status.
            HandleNewPosStatus(posStatus);
        }

        public PosUnitRow(SurveillanceRequest request, ISurveillanceServiceClient surveillanceService, ICustomPageModelCoreMethods coreMethods, ILoadingIndicatorService loadingIndicatorService, IAppState appState, ISaleHistoryService saleHistoryService)
            : this(request.PosUnit, surveillanceService, coreMethods, loadingIndicatorService, appState, saleHistoryService)
        {
            // The grid plays the sound for a lane it has not seen before.
            HandleNewRequest(request, playSound: false);
        }

        public PosUnitRow(PosUnit posUnit, ISurveillanceServiceClient surveillanceService, ICustomPageModelCoreMethods coreMethods, ILoadingIndicatorService loadingIndicatorService, IAppState appState, ISaleHistoryService saleHistoryService)
        {
            _surveillanceService = surveillanceService;
            _coreMethods = coreMethods;
            _loadingIndicatorService = loadingIndicatorService;
            _appState = appState;
            _saleHistoryService = saleHistoryService;
            _controlActionsBuilder = new SurveillanceControlActionsBuilder(surveillanceService, coreMethods, loadingIndicatorService);
            // The identity is set before the action buttons are built from this row.
            UpdatePosUnit(posUnit);
            DateReceivedLastMessage = DateTimeOffset.UtcNow;
            DateReceivedLastAction = DateTimeOffset.UtcNow;
            OpenAlarmLog = new Command(() => IsAlarmLogOpen = !IsAlarmLogOpen);
            // The command returns at once, and the send runs on without being awaited.
            ForceControl = new Command(() => SendForceControl().SafeFireAndForget());
            // At this point the row has no request buttons; AddControl later inserts them in front
            // of these.
            SurveillanceControls.ReplaceRange(_controlActionsBuilder.CreateInitialControlActionsForPosUnit(this));
        }

        public int PosNumber
        {
            get => _posNumber;
            set => SetProperty(ref _posNumber, value);
        }

        public string PosName
        {
            get => _posName;
            set => SetProperty(ref _posName, value);
        }

        public string GroupName
        {
            get => _groupName;
            set => SetProperty(ref _groupName, value);
        }

        public int StoreNumber
        {
            get => _storeNumber;
            set => SetProperty(ref _storeNumber, value);
        }

        public PosUnitStatus Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        /// <summary>
        /// True while at least one request of the lane waits for an answer.
        /// </summary>
        public bool WaitingForAction
        {
            get => _waitingForAction;
            private set => SetProperty(ref _waitingForAction, value);
        }

        public int NumberOfItems
        {
            get => _numberOfItems;
            set => SetProperty(ref _numberOfItems, value);
        }

        public decimal SaleTotal
        {
            get => _saleTotal;
            set => SetProperty(ref _saleTotal, value);
        }

        public string CartID
        {
            get => _cartId;
            set => SetProperty(ref _cartId, value);
        }

        public string MemberNumber
        {
            get => _memberNumber;
            // IsMember is computed, so its change is raised by hand.
            set => SetProperty(ref _memberNumber, value, onChanged: () => OnPropertyChanged(nameof(IsMember)));
        }

        public bool IsMember => !string.IsNullOrEmpty(MemberNumber);

        /// <summary>
        /// The receipt of the sale being watched live.
        /// </summary>
        public Models.PosApi.Receipt CurrentReceipt
        {
            get => _currentReceipt;
            set => SetProperty(ref _currentReceipt, value);
        }

        /// <summary>
        /// The lane's previous receipts (the last first) from the sales history, once loaded.
        /// </summary>
        public SaleHistory SaleHistory
        {
            get => _saleHistory;
            private set => SetProperty(ref _saleHistory, value, onChanged: () => OnPropertyChanged(nameof(PreviousReceipts)));
        }

        /// <summary>
        /// For example, with no history loaded the list is empty; with only a previous receipt it
        /// holds one entry.
        /// </summary>
        public List<PosReceipt> PreviousReceipts => new[] { SaleHistory?.PreviousReceipt, SaleHistory?.OneBeforePreviousReceipt }.Where(r => r != null).ToList();

        /// <summary>
        /// True when the sales history was wanted while the app was offline.
        /// </summary>
        public bool IsSaleHistoryOffline
        {
            get => _isSaleHistoryOffline;
            private set => SetProperty(ref _isSaleHistoryOffline, value);
        }

        /// <summary>
        /// Fetches the lane's previous receipts when the store keeps a sales history.
        /// </summary>
        public async System.Threading.Tasks.Task LoadSaleHistory()
        {
            // Without the hub (reconnecting or closed) the app is offline.
            IsSaleHistoryOffline = _appState.IsOffline.Get() || !_surveillanceService.IsConnected();
            // A missing configuration counts as a disabled history, because null is not true.
            if (IsSaleHistoryOffline || _appState.Configuration.Get()?.IsSaleHistoryEnabled != true)
            {
                return;
            }

            // A null result keeps the history loaded before, so the receipts are not blanked.
            SaleHistory = await _saleHistoryService.GetCashRegisterHistory(StoreNumber, PosNumber) ?? SaleHistory;
        }

        public DateTimeOffset DateReceivedLastAction { get; private set; }

        public DateTimeOffset DateReceivedLastMessage { get; private set; }

        /// <summary>
        /// One button per open request of the lane, oldest first, then the lane's own actions.
        /// </summary>
        public ObservableRangeCollection<SurveillanceControlButton> SurveillanceControls { get; } = new ObservableRangeCollection<SurveillanceControlButton>();

        /// <summary>
        /// The answered and inactive requests of the current sale, oldest first.
        /// </summary>
        public ObservableRangeCollection<SurveillanceRequest> SurveillanceRequestsInactive { get; } = new ObservableRangeCollection<SurveillanceRequest>();

        /// <summary>
        /// Lane-action buttons have no Request, so only request buttons count. The collection does
        /// not notify this property, so UpdateStatus and UpdateControlActionsForPosUnit raise it.
        /// </summary>
        public int NumberOfActiveControls => SurveillanceControls.Count(c => c.Request != null);

        /// <summary>
        /// True once a force control was sent to the lane during the current sale.
        /// </summary>
        public bool IsControlTrigger
        {
            get => _isControlTrigger;
            set => SetProperty(ref _isControlTrigger, value);
        }

        public bool IsAlarmLogOpen
        {
            get => _isAlarmLogOpen;
            set => SetProperty(ref _isAlarmLogOpen, value);
        }

        /// <summary>
        /// The control being answered in the tablet side tab, or null.
        /// </summary>
        public SurveillanceControlAction OpenControl
        {
            get => _openControl;
            set => SetProperty(ref _openControl, value);
        }

        /// <summary>
        /// Shows the answers to a request in the tablet side tab; null closes them.
        /// </summary>
        public void ShowControl(SurveillanceControlAction control, SurveillanceRequest request)
        {
            _openControlRequest = request;
            OpenControl = control;
        }

        public ICommand OpenAlarmLog { get; }

        public ICommand ForceControl { get; }

        public bool HasRequests() => SurveillanceControls.Any(c => c.Request != null);

        public bool HasRequestWithMatchingCorrelationId(string correlationId)
            => SurveillanceControls.Any(c => c.Request?.Header?.CorrelationId == correlationId) || _saleFinished?.Header?.CorrelationId == correlationId;

        /// <summary>
        /// Request buttons are inserted in arrival order, so this is the oldest open request.
        /// </summary>
        public SurveillanceRequest GetFirstRequest() => SurveillanceControls.FirstOrDefault(c => c.Request != null)?.Request;

        public void HandleNewRequest(SurveillanceRequest request, bool playSound)
        {
            // Every message moves this stamp; DateReceivedLastAction moves only when a new button
            // is added.
            DateReceivedLastMessage = DateTimeOffset.UtcNow;
            UpdatePosUnit(request.PosUnit);
            // The cart is updated before the switch. A request that starts a new cart clears the
            // old sale's log first and is then logged in the new one.
            UpdateCart(request.CartID);
            UpdateSaleInformation(request.SurveillanceSaleInformation);

            switch (request.SurveillanceType)
            {
                case SurveillanceType.ResetControl:
                    // The lane withdrew its open requests.
                    foreach (var control in SurveillanceControls.Where(c => c.Request != null).ToList())
                    {
                        // ToList above copies the buttons, so CloseControl can remove them from
                        // the collection while the loop runs. Each closed request goes to the
                        // alarm log.
                        CloseControl(control);
                    }
                    break;
                case SurveillanceType.SaleStarted:
                    // UpdateStatus below can still change this to AwaitingControl while requests
                    // are open.
                    Status = PosUnitStatus.Active;
                    break;
                case SurveillanceType.SaleCancelled:
                    Status = PosUnitStatus.SaleCancelled;
                    SurveillanceRequestsInactive.Add(request);
                    break;
                case SurveillanceType.SaleInactive:
                case SurveillanceType.InactivityTimeout:
                    Status = PosUnitStatus.SaleInactive;
                    SurveillanceRequestsInactive.Add(request);
                    break;
                case SurveillanceType.ForceControl:
                    IsControlTrigger = true;
                    SurveillanceRequestsInactive.Add(request);
                    break;
                case SurveillanceType.SaleFinishedInfo:
                    // The totals in these details overwrite those that UpdateSaleInformation set
                    // just before.
                    var finished = request.DetailsAs<SaleFinishedInfoRequest>();
                    NumberOfItems = finished.NumberOfItems;
                    SaleTotal = finished.SaleTotal;
                    MemberNumber = finished.MemberNumber;
                    Status = PosUnitStatus.SaleFinished;
                    // A finished sale that offers a control choice is answered by force control.
                    _saleFinished = finished.ShowControlOption ? request : null;
                    SurveillanceRequestsInactive.Add(request);
                    break;
                default:
                    // Every other type is a request that needs an answer and gets its own button.
                    AddControl(request, playSound);
                    break;
            }

            // This runs after every branch, so WaitingForAction and the Status for open requests
            // always match the buttons.
            UpdateStatus();
        }

        public void HandleResponseForRequest(SurveillanceResponse response)
        {
            DateReceivedLastMessage = DateTimeOffset.UtcNow;
            // A response to the pending sale-finished request closes no button and skips
            // UpdateStatus.
            if (_saleFinished != null && _saleFinished.Header?.CorrelationId == response.Header?.CorrelationId)
            {
                _saleFinished = null;
                // Only full or partial control sets the mark; any other choice or missing details
                // clear it.
                IsControlTrigger = response.DetailsAs<SaleFinishedInfoResponse>()?.ForceControl is PosForceControlType.FullControl or PosForceControlType.PartialControl;
                return;
            }

            var control = SurveillanceControls.FirstOrDefault(c => c.Request?.Header?.CorrelationId == response.Header?.CorrelationId);
            // A duplicate response, or one for a request that is unknown or already closed,
            // changes nothing.
            if (control == null)
            {
                return;
            }

            CloseControl(control);
            UpdateStatus();
        }

        public void HandleNewPosStatus(SurveillancePosStatus posStatus)
        {
            // Buttons are not touched here, and Status changes only when UpdateCart sees a new
            // cart.
            DateReceivedLastMessage = DateTimeOffset.UtcNow;
            UpdatePosUnit(posStatus.PosUnit);
            UpdateCart(posStatus.CartID);
            UpdateSaleInformation(posStatus.SurveillanceSaleInformation);
        }

        /// <summary>
        /// Takes the lane's state from a request that is no longer active (restored from the cache).
        /// </summary>
        public void HandleInactiveRequest(SurveillanceRequest request)
        {
            UpdatePosUnit(request.PosUnit);
            if (!string.IsNullOrEmpty(request.CartID))
            {
                // This sets CartID directly, bypassing UpdateCart, so restoring from the cache
                // never clears the log or the force-control mark.
                CartID = request.CartID;
            }

            UpdateSaleInformation(request.SurveillanceSaleInformation);
            Status = request.SurveillanceType switch
            {
                SurveillanceType.SaleFinishedInfo => PosUnitStatus.SaleFinished,
                SurveillanceType.SaleCancelled => PosUnitStatus.SaleCancelled,
                SurveillanceType.SaleInactive => PosUnitStatus.SaleInactive,
                _ => Status
            };
            // While buttons are open, this replaces the restored status with AwaitingControl or
            // ReceivingAssistance.
            UpdateStatus();
        }

        public void AddListOfInactiveRequest(List<SurveillanceRequest> inactiveRequests)
        {
            // Requests whose correlation id is already in the log are skipped. Two null ids count
            // as equal. For example, a log holding A and input A, B adds only B.
            SurveillanceRequestsInactive.AddRange(inactiveRequests.Where(r => SurveillanceRequestsInactive.All(i => i.Header?.CorrelationId != r.Header?.CorrelationId)));
        }

        /// <summary>
        /// Builds the buttons again, for example when the tablet turns and controls open in the
        /// side tab instead of a bottom sheet.
        /// </summary>
        public void UpdateControlActionsForPosUnit()
        {
            SurveillanceControls.ReplaceRange(_controlActionsBuilder.CreateInitialControlActionsForPosUnit(this));
            // ReplaceRange does not notify the count property, so it is raised here.
            OnPropertyChanged(nameof(NumberOfActiveControls));
        }

        private void AddControl(SurveillanceRequest request, bool playSound)
        {
            // A request whose id is already shown or pending is not added twice, so it neither
            // adds a button nor plays a sound.
            if (HasRequestWithMatchingCorrelationId(request.Header?.CorrelationId))
            {
                return;
            }

            // Requests go before the lane's own actions, oldest first.
            SurveillanceControls.Insert(SurveillanceControls.Count(c => c.Request != null), _controlActionsBuilder.GetControlButtonForRequest(this, request));
            // Only a newly added button moves the action stamp.
            DateReceivedLastAction = DateTimeOffset.UtcNow;
            if (playSound)
            {
                PlaySounds.VibrateAndPlaySound(PlaySounds.SoundType.NewControl);
            }
        }

        private void CloseControl(SurveillanceControlButton control)
        {
            SurveillanceControls.Remove(control);
            // An answered or withdrawn request stays visible in the alarm log.
            SurveillanceRequestsInactive.Add(control.Request);
            if (_openControlRequest == control.Request)
            {
                // The side tab showed this request, so it is closed.
                ShowControl(null, null);
            }
        }

        private void UpdateStatus()
        {
            WaitingForAction = HasRequests();
            if (WaitingForAction)
            {
                // For example, two open ReceivingAssistance requests give ReceivingAssistance; if
                // either is of another type, the result is AwaitingControl.
                Status = SurveillanceControls.Where(c => c.Request != null).All(c => c.Request.SurveillanceType == SurveillanceType.ReceivingAssistance)
                    ? PosUnitStatus.ReceivingAssistance
                    : PosUnitStatus.AwaitingControl;
            }
            else if (Status is PosUnitStatus.AwaitingControl or PosUnitStatus.ReceivingAssistance)
            {
                Status = PosUnitStatus.Active;
            }

            OnPropertyChanged(nameof(NumberOfActiveControls));
        }

        private void UpdatePosUnit(PosUnit posUnit)
        {
            // A message without a PosUnit leaves the identity as it is.
            if (posUnit == null)
            {
                return;
            }

            PosNumber = posUnit.PosNumber;
            StoreNumber = posUnit.StoreNumber;
            // An empty name or group keeps the known one, so messages that omit them do not blank
            // the label.
            PosName = string.IsNullOrEmpty(posUnit.PosName) ? PosName : posUnit.PosName;
            GroupName = string.IsNullOrEmpty(posUnit.GroupName) ? GroupName : posUnit.GroupName;
        }

        /// <summary>
        /// A new cart id starts a new sale: the alarm log and the force-control mark are the old
        /// sale's.
        /// </summary>
        private void UpdateCart(string cartId)
        {
            // An empty or unchanged cart id changes nothing.
            if (string.IsNullOrEmpty(cartId) || cartId == CartID)
            {
                return;
            }

            // The first cart a row sees is only recorded. Later carts reset the sale: with CartID
            // "A" and a new "B", the log is cleared and SaleFinished becomes Active.
            if (CartID != null)
            {
                _saleFinished = null;
                SurveillanceRequestsInactive.Clear();
                IsControlTrigger = false;
                if (Status is PosUnitStatus.SaleFinished or PosUnitStatus.SaleCancelled or PosUnitStatus.SaleInactive)
                {
                    Status = PosUnitStatus.Active;
                }
            }

            CartID = cartId;
        }

        private void UpdateSaleInformation(SurveillanceSaleInformation saleInformation)
        {
            // A message without sale information keeps the current items, total and member number.
            if (saleInformation == null)
            {
                return;
            }

            NumberOfItems = saleInformation.NumberOfItems;
            SaleTotal = saleInformation.SaleTotal;
            MemberNumber = saleInformation.MemberNumber;
        }

        /// <summary>
        /// Builds the lane address for the outgoing request from the row's current values.
        /// </summary>
        private PosUnit ToPosUnit() => new PosUnit { StoreNumber = StoreNumber, PosNumber = PosNumber, PosName = PosName, GroupName = GroupName };

        /// <summary>
        /// Staff ask the lane for a control of the current sale; a finished sale that offers the
        /// choice gets it as the answer to its sale-finished message.
        /// </summary>
        private async System.Threading.Tasks.Task SendForceControl()
        {
            // The pending choice is answered only while the hub is connected; otherwise a new
            // force-control request is sent instead.
            if (_saleFinished != null && _surveillanceService.IsConnected())
            {
                await _surveillanceService.SendResponse(new SaleFinishedInfoResponse { ForceControl = PosForceControlType.FullControl }, _saleFinished);
                return;
            }

            // A lane with no cart yet sends an empty cart id.
            await _surveillanceService.SendRequest(new ForceControlRequest(), ToPosUnit(), CartID ?? string.Empty);
        }
    }
}

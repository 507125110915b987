/*
 * Links the monitor app to the store's surveillance hub. It turns typed request and response
 * objects into hub group messages, and passes incoming messages for the current store to handlers
 * registered by id. StartAsync reads the store number, builds a hub client, attaches the
 * dispatchers, joins the store group and starts the connection. The stored store number is both
 * the group every send targets and the filter every receive applies. Connection state is copied
 * into the app's IsOffline flag at start, reconnect and disconnect. When a start fails, or a send
 * finds no connection, an alert offers a reconnect that restarts the existing client or builds one
 * if none exists.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using SelfServiceMonitor.Converters;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Services.SurveillanceService;
using Mobile.Xamarin.Interfaces;
using SurveillanceService.Client;
using SurveillanceService.Client.Security;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Services.SurvellianceService
{
    /// <summary>
    /// Wraps one serverless SignalR hub connection for the current store: joins the store group,
    /// filters incoming messages to that store, and sends requests, responses, status and live-sale
    /// commands to the same group. StartAsync must run before any Add...Handler or GetConnectionId
    /// call, since those use the hub client without a null check.
    /// It also serves ISurveillanceServiceClient: handlers registered there by id are kept here
    /// and attached to every hub client StartAsync creates.
    /// </summary>
    public class SurvellianceServiceClient : ISurvellianceServiceClient, ISurveillanceServiceClient
    {
        #region fields

        /// <summary>
        /// Supplies the hub URL and is handed to each new hub client that StartAsync builds.
        /// </summary>
        private readonly ISignalREndpointProvider _signalREndpointProvider;
        /// <summary>
        /// Shows the not-connected alert whose answer decides whether a reconnect is attempted.
        /// </summary>
        private readonly INotificationService _notificationService;
        /// <summary>
        /// Source of the current store and user name, and the holder of the IsOffline flag this
        /// class keeps in step with the connection.
        /// </summary>
        private readonly IAppState _appState;
        /// <summary>
        /// Used only to clear every loading indicator when a ResetControl request arrives.
        /// </summary>
        private readonly ILoadingIndicatorService _loadingIndicatorService;
        /// <summary>
        /// Replaced on each StartAsync call and never set back to null, so it is null only before
        /// the first StartAsync.
        /// </summary>
        private SignalRServerlessHubClient _hubClient;
        /// <summary>
        /// Set from the current store on each StartAsync; every send goes to this store's group,
        /// and every incoming message whose PosUnit.StoreNumber differs is dropped.
        /// </summary>
        private int _storeNo;
        /// <summary>
        /// Read once in the constructor, defaulting to null, and copied into every outgoing header.
        /// </summary>
        private string _tenantId;
        /// <summary>
        /// The dispatchers read these dictionaries' current values at each message, so handlers
        /// added by id after StartAsync still receive messages from the running client.
        /// </summary>
        private readonly ConcurrentDictionary<string, Func<SurveillanceRequest, Task>> _requestHandlers = new();
        private readonly ConcurrentDictionary<string, Action<SurveillanceResponse>> _responseHandlers = new();
        private readonly ConcurrentDictionary<string, Action<SurveillancePosStatus>> _posStatusHandlers = new();
        private readonly ConcurrentDictionary<string, Func<string, Task>> _reconnectedHandlers = new();
        private readonly ConcurrentDictionary<string, Func<Exception, Task>> _disconnectedHandlers = new();

        /// <summary>
        /// Request and response dispatch passes a message on only if its type is in this set, the
        /// notifications set or the sale-information set; any other type is dropped without notice.
        /// </summary>
        public static readonly HashSet<SurveillanceType> SurveillanceTypesThatAreControls = new()
        {
            SurveillanceType.VisualControl,
            SurveillanceType.AssistanceRequired,
            SurveillanceType.ReceivingAssistance,
            SurveillanceType.ItemsControl,
            SurveillanceType.ResetControl,
            SurveillanceType.LowTotalControl,
            SurveillanceType.EmployeeControl,
            SurveillanceType.AgeVerification,
            SurveillanceType.ForceControl
        };

        /// <summary>
        /// Second of the three sets checked by the request and response filters; these types reach
        /// handlers just as controls do.
        /// </summary>
        public static readonly HashSet<SurveillanceType> SurveillanceTypesThatAreNotifications = new()
        {
            SurveillanceType.AlarmItem,
            SurveillanceType.ItemNotForSale,
            SurveillanceType.SubstanceItems,
            SurveillanceType.NotificationType,
            SurveillanceType.CoverOpen,
            SurveillanceType.EmptyPaper,
            SurveillanceType.PaperNearEmpty
        };

        /// <summary>
        /// Third filter set; sale start, finish, payment method and inactivity messages pass to
        /// handlers alongside controls and notifications.
        /// </summary>
        public static readonly HashSet<SurveillanceType> SurveillanceTypesThatAreSaleInformation = new()
        {
            SurveillanceType.SaleStarted,
            SurveillanceType.SaleFinishedInfo,
            SurveillanceType.SaleInformation,
            SurveillanceType.CurrentPaymentMethod,
            SurveillanceType.InactivityTimeout,
        };

        #endregion

        /// <summary>
        /// Only stores the services; no connection is made here, so StartAsync has to run before
        /// anything is sent or received.
        /// </summary>
        public SurvellianceServiceClient(
            ISignalREndpointProvider signalREndpointProvider,
            INotificationService notificationService,
            IApplicationProperties applicationProperties,
            IAppState appState,
            ILoadingIndicatorService loadingIndicatorService)
        {
            _signalREndpointProvider = signalREndpointProvider;
            _notificationService = notificationService;
            _appState = appState;
            _loadingIndicatorService = loadingIndicatorService;
            // Read once, so a later change to the tenant property does not reach headers sent by
            // this instance.
            _tenantId = applicationProperties.GetProperty<string>(ApplicationPropertyKeys.TenantId, null);
        }

        public async Task StartAsync()
        {
            try
            {
                // The same hub name is used for the URL lookup and for the client, so both refer
                // to one hub.
                var hubName = "Surveillance";
                // Any exception from here on, including reading the current store, lands in the
                // catch below and marks the app offline.
                _storeNo = _appState.CurrentStore.Get().StoreNo;
                var url = await _signalREndpointProvider.GetSignalRHubClientUrl(hubName);

                _hubClient = new SignalRServerlessHubClient(_signalREndpointProvider, hubName, url);
                // Attaches one dispatcher per message kind to this new client; dispatchers on a
                // client built by an earlier call stay on that client only.
                AttachHandlersById();
                // The group name comes from _storeNo, the same name that every send and StopAsync
                // compute.
                await _hubClient.JoinGroupAsync(SurveillanceSignalRHub.GetStoreSubscriptionGroupName(_storeNo));
                await _hubClient.StartAsync();
                // Offline is cleared only after every step above has succeeded.
                _appState.IsOffline.Set(false);
            }
            catch
            {
                // Any failure, whether URL lookup, group join or start, marks the app offline and
                // shows the reconnect alert, which can lead back into StartAsync.
                _appState.IsOffline.Set(true);
                await SignalRNotConnectedError();
            }
        }

        public bool IsConnected()
        {
            // Not the negation of IsDisconnected: while the client is connecting or reconnecting,
            // both methods return false.
            return (_hubClient != null) && (_hubClient.ConnectionState == HubConnectionState.Connected);
        }

        public bool IsDisconnected()
        {
            // A null client counts as disconnected here, whereas IsConnected reports it as not
            // connected; the two answers are opposite only for null, Connected and Disconnected.
            return (_hubClient == null) || (_hubClient.ConnectionState == HubConnectionState.Disconnected);
        }

        /// <summary>
        /// A handler added again under the same id replaces the earlier one.
        /// </summary>
        public void AddRequestHandler(string id, Func<SurveillanceRequest, Task> handler) => _requestHandlers[id] = handler;

        /// <summary>
        /// Same replace-by-id rule as request handlers; response handlers are synchronous and run
        /// one after another for each response.
        /// </summary>
        public void AddResponseHandler(string id, Action<SurveillanceResponse> handler) => _responseHandlers[id] = handler;

        /// <summary>
        /// Status handlers get every status message for the current store, with no type filter.
        /// </summary>
        public void AddPosStatusHandler(string id, Action<SurveillancePosStatus> handler) => _posStatusHandlers[id] = handler;

        /// <summary>
        /// These run after IsOffline has been cleared and receive the connection id the hub client
        /// passes on reconnect.
        /// </summary>
        public void AddReconnectedHandler(string id, Func<string, Task> handler) => _reconnectedHandlers[id] = handler;

        /// <summary>
        /// These run after IsOffline has been set and receive the exception the hub client passes
        /// on disconnect.
        /// </summary>
        public void ApplyDisconnectedHandler(string id, Func<Exception, Task> handler) => _disconnectedHandlers[id] = handler;

        /// <summary>
        /// One dispatcher per message kind goes on the new hub client; it calls the handlers
        /// registered by id at the time a message arrives, after the same store and type filters.
        /// </summary>
        private void AttachHandlersById()
        {
            // Task.WhenAll starts every registered request handler and completes when all have
            // finished; with none registered it completes at once, and a fault in one faults the
            // combined task.
            AddRequestHandler(request => Task.WhenAll(_requestHandlers.Values.Select(handler => handler(request))));
            // A response handler that throws ends the loop, so handlers later in the enumeration
            // do not see that response.
            AddResponseHandler(response => { foreach (var handler in _responseHandlers.Values) handler(response); });
            AddPosStatusHandler(status => { foreach (var handler in _posStatusHandlers.Values) handler(status); });
            // Without the hub the app is offline.
            _hubClient.AddReconnectedHandler(connectionId => { _appState.IsOffline.Set(false); return Task.WhenAll(_reconnectedHandlers.Values.Select(handler => handler(connectionId))); });
            // Offline is set before the registered disconnected handlers run, so they already see
            // the app as offline.
            _hubClient.AddDisconnectedHandler(exception => { _appState.IsOffline.Set(true); return Task.WhenAll(_disconnectedHandlers.Values.Select(handler => handler(exception))); });
        }

        public async Task StopAsync()
        {
            // Leaves the group named from the last StartAsync before disposing; _hubClient is used
            // without a check, so StartAsync must have run first.
            await _hubClient.LeaveGroupAsync(SurveillanceSignalRHub.GetStoreSubscriptionGroupName(_storeNo));
            await _hubClient.DisposeAsync();
        }

        /// <summary>
        /// Parses each SurveillanceRequest event into a typed request, then applies the store and
        /// type filters before calling handler; the lambda returns handler's Task, or null when the
        /// message is dropped.
        /// </summary>
        public void AddRequestHandler(Func<SurveillanceRequest, Task> handler)
        {
            _hubClient.AddEventHandler<object>(
                "SurveillanceRequest",
                t =>
                {
                    var request = SurveillanceMessageParser.ToTypedRequest(t);
                    // Indicators are cleared before the store check, so a reset from any store's
                    // POS clears them, even when the filter below then drops the message.
                    if (request.SurveillanceType == SurveillanceType.ResetControl)
                    {
                        _loadingIndicatorService.RemoveAllLoadingIndicators();
                    }

                    // Example: with _storeNo 12, a request whose PosUnit.StoreNumber is 7 goes no
                    // further.
                    if (request.PosUnit.StoreNumber != _storeNo)
                    {
                        return null;
                    }

                    // ResetControl is in the control set, so a same-store reset also reaches the
                    // handler after the indicators are cleared.
                    if (SurveillanceTypesThatAreControls.Contains(request.SurveillanceType) ||
                        SurveillanceTypesThatAreNotifications.Contains(request.SurveillanceType) ||
                        SurveillanceTypesThatAreSaleInformation.Contains(request.SurveillanceType))
                    {
                        return handler.Invoke(request);
                    }

                    return null;
                });
        }

        public void AddResponseHandler(Action<SurveillanceResponse> handler)
        {
            // Same parsing, store filter and type filter as for requests, but with no reset
            // handling and a synchronous handler.
            _hubClient.AddEventHandler<object>(
                "SurveillanceResponse",
                t =>
                {
                    var response = SurveillanceMessageParser.ToTypedResponse(t);

                    if (response.PosUnit.StoreNumber != _storeNo)
                    {
                        return null;
                    }

                    if (SurveillanceTypesThatAreControls.Contains(response.SurveillanceType) ||
                        SurveillanceTypesThatAreNotifications.Contains(response.SurveillanceType) ||
                        SurveillanceTypesThatAreSaleInformation.Contains(response.SurveillanceType))
                    {
                        handler.Invoke(response);
                    }

                    return null;
                }
            );
        }

        public void AddPosStatusHandler(Action<SurveillancePosStatus> handler)
        {
            _hubClient.AddEventHandler<object>(
                "SurveillancePosStatus",
                t =>
                {
                    // Only the store number decides here; status messages skip the type filter.
                    var statusMessage = SurveillanceMessageParser.ToTypedStatusMessage(t);

                    if (statusMessage.PosUnit.StoreNumber != _storeNo)
                    {
                        return null;
                    }

                    handler.Invoke(statusMessage);
                    return null;
                });
        }

        public string GetConnectionId()
        {
            // Requires StartAsync first; returns whatever the hub client reports now, which can
            // differ after a reconnect, and reconnected handlers receive the new value.
            return _hubClient.ConnectionId;
        }

        /// <summary>
        ///     The SendRequest method is called with a SurveillanceRequest to the store's Surveillance Service.
        /// </summary>
        /// <param name="request">T</param>
        public async Task SendRequest<T>(T request, PosUnit posUnit, string cartId,
            SurveillanceSaleInformation saleInformation)
        {
            // When not connected, nothing is sent and the reconnect alert is shown; the request is
            // not kept for sending after a reconnect.
            if (this.IsConnected())
            {
                // A fresh correlation id starts a new exchange; SendResponse copies the request's
                // id so the reply can be paired with it.
                var header = new SignalRMessageHeader
                {
                    TenantId = _tenantId,
                    Username = _appState.UserDetails.Get().Username,
                    ConnectionId = _hubClient.ConnectionId,
                    CorrelationId = Guid.NewGuid().ToString(),
                    SentTimeUtc = DateTimeOffset.Now
                };

                SurveillanceRequest surveillanceRequest = null;
                // Matches on the runtime type of request; most builders take saleInformation, but
                // the sale-finished, sale-started and force-control builders do not, so it is
                // ignored for those.
                switch (request)
                {
                    case AgeVerificationRequest ageVerificationRequest:
                        surveillanceRequest = SurveillanceRequest.CreateAgeControlRequest(header, posUnit, cartId, saleInformation, ageVerificationRequest);
                        break;
                    case AssistanceRequiredRequest assistanceRequiredRequest:
                        surveillanceRequest = SurveillanceRequest.CreateAssistanceRequiredRequest(header, posUnit, cartId, saleInformation, assistanceRequiredRequest);
                        break;
                    case VisualControlRequest visualControlRequest:
                        surveillanceRequest = SurveillanceRequest.CreateVisualControlRequest(header, posUnit, cartId, saleInformation, visualControlRequest);
                        break;
                    case UnknownItemRequest unknownItemRequest:
                        surveillanceRequest = SurveillanceRequest.CreateUnknownItemRequest(header, posUnit, cartId, saleInformation, unknownItemRequest);
                        break;
                    case EmptyPaperRequest emptyPaperRequest:
                        surveillanceRequest = SurveillanceRequest.CreateEmptyPaperRequest(header, posUnit, cartId, saleInformation, emptyPaperRequest);
                        break;
                    case PaperNearEmptyRequest paperNearEmptyRequest:
                        surveillanceRequest = SurveillanceRequest.CreatePaperNearEmptyRequest(header, posUnit, cartId, saleInformation, paperNearEmptyRequest);
                        break;
                    case CoverOpenRequest coverOpenRequest:
                        surveillanceRequest = SurveillanceRequest.CreateCoverOpenRequest(header, posUnit, cartId, saleInformation, coverOpenRequest);
                        break;
                    case OfflineBankRequest offlineBankRequest:
                        surveillanceRequest = SurveillanceRequest.CreateOfflineBankRequest(header, posUnit, cartId, saleInformation, offlineBankRequest);
                        break;
                    case AlarmItemRequest alarmItemRequest:
                        surveillanceRequest = SurveillanceRequest.CreateAlarmItemRequest(header, posUnit, cartId, saleInformation, alarmItemRequest);
                        break;
                    case ItemNotForSaleRequest itemNotForSaleRequest:
                        surveillanceRequest = SurveillanceRequest.CreateItemNotForSaleRequest(header, posUnit, cartId, saleInformation, itemNotForSaleRequest);
                        break;
                    case SubstanceItemsRequest substanceItemsRequest:
                        surveillanceRequest = SurveillanceRequest.CreateSubstanceItemsRequest(header, posUnit, cartId, saleInformation, substanceItemsRequest);
                        break;
                    case SaleFinishedInfoRequest saleFinishedInfoRequest:
                        surveillanceRequest = SurveillanceRequest.CreateSaleFinishedInfoRequest(header, posUnit, cartId, saleFinishedInfoRequest);
                        break;
                    case ItemsControlRequest itemsControlRequest:
                        surveillanceRequest = SurveillanceRequest.CreateItemsControlRequest(header, posUnit, cartId, saleInformation, itemsControlRequest);
                        break;
                    case LowTotalControlRequest lowTotalControlRequest:
                        surveillanceRequest = SurveillanceRequest.CreateLowTotalControlRequest(header, posUnit, cartId, saleInformation, lowTotalControlRequest);
                        break;
                    case ArticleRemovalControlRequest articleRemovalControlRequest:
                        surveillanceRequest = SurveillanceRequest.CreateArticleRemovalControlRequest(header, posUnit, cartId, saleInformation, articleRemovalControlRequest);
                        break;
                    case EmployeeControlRequest employeeControlRequest:
                        surveillanceRequest = SurveillanceRequest.CreateEmployeeControlRequest(header, posUnit, cartId, saleInformation, employeeControlRequest);
                        break;
                    case SaleStartedRequest saleStartedRequest:
                        surveillanceRequest = SurveillanceRequest.CreateSaleStartedRequest(header, posUnit, cartId, saleStartedRequest);
                        break;
                    case ForceControlRequest forceControlRequest:
                        surveillanceRequest = SurveillanceRequest.CreateForceControlRequest(header, posUnit, cartId, forceControlRequest);
                        break;
                }

                // A request type with no case leaves surveillanceRequest null, so nothing is sent
                // and no error or alert is raised.
                if (surveillanceRequest != null)
                {
                    // Sent to the whole store group under the same event name the request
                    // dispatcher listens for.
                    await _hubClient.GroupMessageAsync(
                        SurveillanceSignalRHub.GetStoreSubscriptionGroupName(_storeNo),
                        "SurveillanceRequest",
                        surveillanceRequest);
                }
            }
            else
            {
                await SignalRNotConnectedError();
            }
        }

        /// <summary>
        ///     The SendResponse method is called with a SurveillanceResponse to the POS that sent the request.
        /// </summary>
        public async Task SendResponse<T>(T response, SurveillanceRequest request)
        {
            if (IsConnected())
            {
                // The header takes the request's correlation id instead of a new one, which links
                // this response to its request.
                var header = new SignalRMessageHeader
                {
                    TenantId = _tenantId,
                    Username = _appState.UserDetails.Get().Username,
                    ConnectionId = _hubClient.ConnectionId,
                    CorrelationId = request.Header.CorrelationId,
                    SentTimeUtc = DateTimeOffset.Now
                };
                // The response carries the requesting PosUnit, so receivers' store filters compare
                // against the requesting POS's store.
                var posUnit = request.PosUnit;

                SurveillanceResponse surveillanceResponse = null;
                // Unlike SendRequest, an unmatched type throws below instead of being skipped;
                // ReceivingAssistance has a response case here but no request case in SendRequest.
                switch (response)
                {
                    case AgeVerificationResponse ageVerificationResponse:
                        surveillanceResponse = SurveillanceResponse.CreateAgeControlResponse(header, posUnit, ageVerificationResponse);
                        break;
                    case AssistanceRequiredResponse assistanceRequiredResponse:
                        surveillanceResponse = SurveillanceResponse.CreateAssistanceRequiredResponse(header, posUnit, assistanceRequiredResponse);
                        break;
                    case VisualControlResponse visualControlResponse:
                        surveillanceResponse = SurveillanceResponse.CreateVisualControlResponse(header, posUnit, visualControlResponse);
                        break;
                    case UnknownItemResponse unknownItemResponse:
                        surveillanceResponse = SurveillanceResponse.CreateUnknownItemResponse(header, posUnit, unknownItemResponse);
                        break;
                    case EmptyPaperResponse emptyPaperResponse:
                        surveillanceResponse = SurveillanceResponse.CreateEmptyPaperResponse(header, posUnit, emptyPaperResponse);
                        break;
                    case PaperNearEmptyResponse paperNearEmptyResponse:
                        surveillanceResponse = SurveillanceResponse.CreatePaperNearEmptyResponse(header, posUnit, paperNearEmptyResponse);
                        break;
                    case CoverOpenResponse coverOpenResponse:
                        surveillanceResponse = SurveillanceResponse.CreateCoverOpenResponse(header, posUnit, coverOpenResponse);
                        break;
                    case OfflineBankResponse offlineBankResponse:
                        surveillanceResponse = SurveillanceResponse.CreateOfflineBankResponse(header, posUnit, offlineBankResponse);
                        break;
                    case AlarmItemResponse alarmItemResponse:
                        surveillanceResponse = SurveillanceResponse.CreateAlarmItemResponse(header, posUnit, alarmItemResponse);
                        break;
                    case ItemNotForSaleResponse itemNotForSaleResponse:
                        surveillanceResponse = SurveillanceResponse.CreateItemNotForSaleResponse(header, posUnit, itemNotForSaleResponse);
                        break;
                    case SubstanceItemsResponse substanceItemsResponse:
                        surveillanceResponse = SurveillanceResponse.CreateSubstanceItemsResponse(header, posUnit, substanceItemsResponse);
                        break;
                    case ReceivingAssistanceResponse receivingAssistanceResponse:
                        surveillanceResponse = SurveillanceResponse.CreateReceivingAssistanceResponse(header, posUnit, receivingAssistanceResponse);
                        break;
                    case SaleFinishedInfoResponse saleFinishedInfoResponse:
                        surveillanceResponse = SurveillanceResponse.CreateSaleFinishedInfoResponse(header, posUnit, saleFinishedInfoResponse);
                        break;
                    case ItemsControlResponse itemsControlResponse:
                        surveillanceResponse = SurveillanceResponse.CreateItemsControlResponse(header, posUnit, itemsControlResponse);
                        break;
                    case LowTotalControlResponse lowTotalControlResponse:
                        surveillanceResponse = SurveillanceResponse.CreateLowTotalControlResponse(header, posUnit, lowTotalControlResponse);
                        break;
                    case ArticleRemovalControlResponse articleRemovalControlResponse:
                        surveillanceResponse = SurveillanceResponse.CreateArticleRemovalControlResponse(header, posUnit, articleRemovalControlResponse);
                        break;
                    case EmployeeControlResponse employeeControlResponse:
                        surveillanceResponse = SurveillanceResponse.CreateEmployeeControlResponse(header, posUnit, employeeControlResponse);
                        break;
                    default:
                        // The exception leaves the method, so neither a message nor the
                        // not-connected alert follows.
                        throw new NotImplementedException($"Response type {typeof(T)} is not implemented.");
                }

                if (surveillanceResponse != null)
                {
                    // Sent under the event name the response dispatcher listens for.
                    await _hubClient.GroupMessageAsync<SurveillanceResponse>(
                        SurveillanceSignalRHub.GetStoreSubscriptionGroupName(_storeNo),
                        "SurveillanceResponse",
                        surveillanceResponse);
                }
            }
            else
            {
                await SignalRNotConnectedError();
            }
        }

        public async Task SendPosStatus(SurveillancePosStatus statusMessage)
        {
            // Runs without an IsConnected check and uses _hubClient directly, so StartAsync must
            // have run.
            var header = new SignalRMessageHeader
            {
                TenantId = _tenantId,
                Username = _appState.UserDetails.Get().Username,
                ConnectionId = _hubClient.ConnectionId,
                CorrelationId = Guid.NewGuid().ToString(),
                SentTimeUtc = DateTimeOffset.Now
            };

            // Any header on the incoming statusMessage is replaced by the fresh one; PosUnit, sale
            // information and PosLog are carried over unchanged.
            var posStatusMessage = new SurveillancePosStatus
            {
                Header = header,
                PosUnit = statusMessage.PosUnit,
                SurveillanceSaleInformation = statusMessage.SurveillanceSaleInformation,
                PosLog = statusMessage.PosLog
            };

            await _hubClient.GroupMessageAsync<SurveillancePosStatus>(
                SurveillanceSignalRHub.GetStoreSubscriptionGroupName(_storeNo),
                "SurveillancePosStatus",
                posStatusMessage);
        }

        /// <summary>
        ///     The SendStartSurveillanceRequest method is called to start surveillance.
        /// </summary>
        public async Task SendStartSurveillanceRequest()
        {
            if (IsConnected())
            {
                var header = new SignalRMessageHeader
                {
                    TenantId = _tenantId,
                    Username = _appState.UserDetails.Get().Username,
                    ConnectionId = _hubClient.ConnectionId,
                    CorrelationId = Guid.NewGuid().ToString(),
                    SentTimeUtc = DateTimeOffset.Now
                };

                // Carries only the store number and no PosUnit.
                var startSurveillance = new StartSurveillance
                {
                    Header = header,
                    StoreNumber = _storeNo
                };

                // Sent under the StartSurveillance event name, which none of this class's
                // dispatchers listen for.
                await _hubClient.GroupMessageAsync<StartSurveillance>(
                    SurveillanceSignalRHub.GetStoreSubscriptionGroupName(_storeNo),
                    "StartSurveillance",
                    startSurveillance
                );

            }
            else
            {
                await SignalRNotConnectedError();
            }
        }

        /// <summary>
        ///     The SendStartLiveSaleRequest method is called to start live sale view.
        /// </summary>
        /// <param name="posUnit">PosUnit</param>
        public async Task SendStartLiveSaleRequest(PosUnit posUnit)
        {
            if (IsConnected())
            {
                var header = new SignalRMessageHeader
                {
                    TenantId = _tenantId,
                    Username = _appState.UserDetails.Get().Username,
                    ConnectionId = _hubClient.ConnectionId,
                    CorrelationId = Guid.NewGuid().ToString(),
                    SentTimeUtc = DateTimeOffset.Now
                };

                // Start true asks for the live view; SendStopLiveSaleRequest sends the same
                // message type under the same event name with Start false.
                var startLiveSaleView = new StartLiveSaleView
                {
                    Header = header,
                    PosUnit = posUnit,
                    Start = true
                };

                await _hubClient.GroupMessageAsync<StartLiveSaleView>(
                    SurveillanceSignalRHub.GetStoreSubscriptionGroupName(_storeNo),
                    "StartLiveSaleView",
                    startLiveSaleView
                );
            }
            else
            {
                await SignalRNotConnectedError();
            }
        }

        /// <summary>
        ///     The SendStopLiveSaleRequest method is called to stop live sale view.
        /// </summary>
        public async Task SendStopLiveSaleRequest(PosUnit posUnit)
        {
            if (IsConnected())
            {
                var header = new SignalRMessageHeader
                {
                    TenantId = _tenantId,
                    Username = _appState.UserDetails.Get().Username,
                    ConnectionId = _hubClient.ConnectionId,
                    CorrelationId = Guid.NewGuid().ToString(),
                    SentTimeUtc = DateTimeOffset.Now
                };

                // Same message type and event name as the start request; only the Start value
                // differs.
                var startLiveSaleView = new StartLiveSaleView
                {
                    Header = header,
                    PosUnit = posUnit,
                    Start = false
                };

                await _hubClient.GroupMessageAsync<StartLiveSaleView>(
                    SurveillanceSignalRHub.GetStoreSubscriptionGroupName(_storeNo),
                    "StartLiveSaleView",
                    startLiveSaleView);
            }
            else
            {
                await SignalRNotConnectedError();
            }
        }

        /// <summary>
        /// Discards the bool the alert returns, for callers that only need the alert and the
        /// reconnect attempt.
        /// </summary>
        private Task SignalRNotConnectedError() => ShowSignalRNotConnectedError();

        /// <summary>
        /// Returns true when the user chose Reconnect. Each failed reconnect shows this alert
        /// again, so the cycle repeats until a start succeeds or the user picks Cancel.
        /// </summary>
        public async Task<bool> ShowSignalRNotConnectedError()
        {
            var response = await _notificationService.DisplayAlert("Error", "Not connected to SignalR", "Reconnect", "Cancel");
            // Sound and vibration come after the user has answered the alert.
            PlaySounds.VibrateAndPlaySound(PlaySounds.SoundType.Error);
            if (response)
            {
                // An existing hub client is restarted so that the handlers added to it are kept;
                // a new one is built only when none exists yet.
                if (_hubClient == null)
                {
                    // StartAsync handles its own failure by showing this alert again.
                    await this.StartAsync();
                }
                else
                {
                    try
                    {
                        // The store group is still recorded on the client, so starting it rejoins the group.
                        await _hubClient.StartAsync();
                        _appState.IsOffline.Set(false);
                    }
                    catch
                    {
                        // On restart failure the app goes offline and the alert returns, so the
                        // user can try again.
                        _appState.IsOffline.Set(true);
                        await SignalRNotConnectedError();
                    }
                }
            }
            // Reports the user's choice, not whether the reconnect succeeded.
            return response;
        }
    }
}

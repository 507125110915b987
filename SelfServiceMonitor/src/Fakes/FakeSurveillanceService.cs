/*
 * Simulates the surveillance messaging client inside the process. Outgoing requests, responses and
 * lane statuses are wrapped in message objects and passed straight to the single handler
 * registered for each kind. Each Add*Handler call must come before its matching Send* call.
 * SendRequest builds a fresh header and dummy lane data on every call, while SendResponse reuses
 * the header and lane of the request it answers. Start, stop and the start-surveillance and
 * live-sale calls send nothing; only StartAsync changes any state, and it only sets the connected
 * flag.
 */
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Services.SurvellianceService;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance;
using System;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Fakes
{
    using Helpers = SelfServiceMonitor.Services.SurveillanceService.Helpers;

    /// <summary>
    /// Implements ISurvellianceServiceClient so it can take the real client's place. Messages loop
    /// back to the handlers registered on this same instance and do not go to any other device.
    /// </summary>
    public class FakeSurveillanceService : ISurvellianceServiceClient
    {
        private readonly INotificationService _notificationService;
        /// <summary>
        /// SendRequest reads the current user from this on every call to fill the header's
        /// Username.
        /// </summary>
        private readonly IAppState _appState;
        /// <summary>
        /// The constructor sets this to 0 and nothing here changes it, so CreateDummyPosData always
        /// receives store 0.
        /// </summary>
        private int _storeNo;
        private string _tenantId;
        /// <summary>
        /// False from construction until StartAsync runs.
        /// </summary>
        private bool _isConnected;

        /// <summary>
        /// Only one handler per direction is held; each Add call replaces the previous one rather
        /// than adding to a list.
        /// </summary>
        private Func<SurveillanceRequest, Task> requestHandler;
        /// <summary>
        /// SendResponse calls this inline, so an exception thrown by the handler reaches the
        /// SendResponse caller directly and does not end up in a returned task.
        /// </summary>
        private Action<SurveillanceResponse> responseHandler;
        /// <summary>
        /// SendPosStatus calls this synchronously. Like the other two handlers, it is replaced on
        /// each add rather than combined with the previous one.
        /// </summary>
        private Action<SurveillancePosStatus> posStatusHandler;

        /// <summary>
        /// No connection is opened here. The dependencies are only stored, and IsConnected reports
        /// false until StartAsync is called.
        /// </summary>
        public FakeSurveillanceService(
            INotificationService notificationService,
            IApplicationProperties applicationProperties,
            IAppState appState)
        {
            _notificationService = notificationService;
            _appState = appState;
            // Read once at construction, so a tenant change made later is not seen by messages
            // built here.
            _tenantId = applicationProperties.GetProperty<string>(ApplicationPropertyKeys.TenantId);
            _storeNo = 0;
        }

        /// <summary>
        /// Sends nothing and opens no channel. The handlers work the same whether or not this has
        /// run, because no Send* method checks the flag.
        /// </summary>
        public Task StartAsync()
        {
            // StopAsync leaves this flag set, so IsConnected stays true after a stop.
            _isConnected = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reports only the flag set by StartAsync, since no real connection exists behind it.
        /// </summary>
        public bool IsConnected()
        {
            return _isConnected;
        }

        /// <summary>
        /// Completes at once without clearing the connected flag or the registered handlers, so
        /// sends still reach the handlers after a stop.
        /// </summary>
        public Task StopAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// SendRequest returns the task this handler produces, so awaiting SendRequest waits for
        /// the handler to finish.
        /// </summary>
        public void AddRequestHandler(Func<SurveillanceRequest, Task> handler)
        {
            requestHandler = handler;
        }

        /// <summary>
        /// This handler must be set before the first SendResponse call that matches a known
        /// response type.
        /// </summary>
        public void AddResponseHandler(Action<SurveillanceResponse> handler)
        {
            responseHandler = handler;
        }

        public string GetConnectionId()
        {
            // Same literal as the ConnectionId in SendRequest headers, so the id reported here
            // matches what messages carry.
            return "nbhbfejbyuagdsabbsdc";
        }

        /// <summary>
        /// Returns null, not a task, when the request type matches no case below, so callers
        /// awaiting the result get a NullReferenceException for unlisted types.
        /// </summary>
        public Task SendRequest<T>(
            T request,
            PosUnit posUnit = null,
            string cartId = "123",
            SurveillanceSaleInformation saleInformation = null)
        {
            // Fresh dummy lane and sale data are built for every call; the passed posUnit is given
            // to the helper, while the passed saleInformation is not used.
            Helpers.CreateDummyPosData(_storeNo, out PosUnit newPosUnit, out SurveillanceSaleInformation newSaleInformation, posUnit);

            // The CorrelationId is a new Guid on every call, so two sends of the same request
            // never share one. SentTimeUtc takes DateTimeOffset.Now, which holds local time
            // together with its offset.
            var header = new SignalRMessageHeader
            {
                TenantId = _tenantId,
                Username = _appState.UserDetails.Get().Username,
                ConnectionId = "nbhbfejbyuagdsabbsdc",
                CorrelationId = Guid.NewGuid().ToString(),
                SentTimeUtc = DateTimeOffset.Now
            };

            // Stays null when the request matches none of the cases below, and that null decides
            // the return at the end.
            SurveillanceRequest message = null;

            // Matching uses the runtime type of request, not T. A request passed in as object
            // therefore still finds its case.
            switch (request)
            {
                // For example, an AgeVerificationRequest sent with defaults becomes an age-control
                // message. It carries the new header, the dummy lane, cart id "123" and the dummy
                // sale data in place of any sale information the caller passed.
                case AgeVerificationRequest ager:
                    message = SurveillanceRequest.CreateAgeControlRequest(header, newPosUnit, cartId, newSaleInformation, ager);
                    break;
                case AssistanceRequiredRequest ari:
                    message = SurveillanceRequest.CreateAssistanceRequiredRequest(header, newPosUnit, cartId, newSaleInformation, ari);
                    break;
                case VisualControlRequest cr:
                    message = SurveillanceRequest.CreateVisualControlRequest(header, newPosUnit, cartId, newSaleInformation, cr);
                    break;
                case UnknownItemRequest uir:
                    message = SurveillanceRequest.CreateUnknownItemRequest(header, newPosUnit, cartId, newSaleInformation, uir);
                    break;
                case EmptyPaperRequest epr:
                    message = SurveillanceRequest.CreateEmptyPaperRequest(header, newPosUnit, cartId, newSaleInformation, epr);
                    break;
                case PaperNearEmptyRequest pner:
                    message = SurveillanceRequest.CreatePaperNearEmptyRequest(header, newPosUnit, cartId, newSaleInformation, pner);
                    break;
                case CoverOpenRequest cor:
                    message = SurveillanceRequest.CreateCoverOpenRequest(header, newPosUnit, cartId, newSaleInformation, cor);
                    break;
                case OfflineBankRequest obr:
                    message = SurveillanceRequest.CreateOfflineBankRequest(header, newPosUnit, cartId, newSaleInformation, obr);
                    break;
                case AlarmItemRequest air:
                    message = SurveillanceRequest.CreateAlarmItemRequest(header, newPosUnit, cartId, newSaleInformation, air);
                    break;
                case ItemNotForSaleRequest iofsr:
                    message = SurveillanceRequest.CreateItemNotForSaleRequest(header, newPosUnit, cartId, newSaleInformation, iofsr);
                    break;
                case SubstanceItemsRequest sir:
                    message = SurveillanceRequest.CreateSubstanceItemsRequest(header, newPosUnit, cartId, newSaleInformation, sir);
                    break;
                case SaleFinishedInfoRequest sfir:
                    // Sale-finished, sale-started and force-control messages are built without
                    // sale information.
                    message = SurveillanceRequest.CreateSaleFinishedInfoRequest(header, newPosUnit, cartId, sfir);
                    break;
                // The items, low-total, article-removal and employee control requests all take the
                // dummy sale data, just like the alert-style requests above them.
                case ItemsControlRequest icr:
                    message = SurveillanceRequest.CreateItemsControlRequest(header, newPosUnit, cartId, newSaleInformation, icr);
                    break;
                case LowTotalControlRequest ltcr:
                    message = SurveillanceRequest.CreateLowTotalControlRequest(header, newPosUnit, cartId, newSaleInformation, ltcr);
                    break;
                case ArticleRemovalControlRequest arcr:
                    message = SurveillanceRequest.CreateArticleRemovalControlRequest(header, newPosUnit, cartId, newSaleInformation, arcr);
                    break;
                case EmployeeControlRequest emcr:
                    message = SurveillanceRequest.CreateEmployeeControlRequest(header, newPosUnit, cartId, newSaleInformation, emcr);
                    break;
                case SaleStartedRequest ssr:
                    // Covered by the same rule as SaleFinishedInfo: the sale data is dropped.
                    message = SurveillanceRequest.CreateSaleStartedRequest(header, newPosUnit, cartId, ssr);
                    break;
                case ForceControlRequest fcr:
                    message = SurveillanceRequest.CreateForceControlRequest(header, newPosUnit, cartId, fcr);
                    break;
            }

            // Throws NullReferenceException if no request handler has been added yet.
            if (message != null)
                return requestHandler(message);

            return null;
        }

        /// <summary>
        /// request must not be null, because its Header and PosUnit are read before anything else.
        /// The response goes to the response handler on this instance, not back to the sender of
        /// the request.
        /// </summary>
        public Task SendResponse<T>(T response, SurveillanceRequest request)
        {
            // The response reuses the request's header and lane, so correlation and sender fields
            // echo the request rather than being regenerated.
            var header = request.Header;
            var newPosUnit = request.PosUnit;

            SurveillanceResponse message = null;

            // As in SendRequest, each case is chosen by the runtime type of response.
            switch (response)
            {
                case AgeVerificationResponse ager:
                    message = SurveillanceResponse.CreateAgeControlResponse(header, newPosUnit, ager);
                    break;
                case AssistanceRequiredResponse ari:
                    message = SurveillanceResponse.CreateAssistanceRequiredResponse(header, newPosUnit, ari);
                    break;
                case VisualControlResponse cr:
                    message = SurveillanceResponse.CreateVisualControlResponse(header, newPosUnit, cr);
                    break;
                case UnknownItemResponse uir:
                    message = SurveillanceResponse.CreateUnknownItemResponse(header, newPosUnit, uir);
                    break;
                case EmptyPaperResponse epr:
                    message = SurveillanceResponse.CreateEmptyPaperResponse(header, newPosUnit, epr);
                    break;
                case OfflineBankResponse obr:
                    message = SurveillanceResponse.CreateOfflineBankResponse(header, newPosUnit, obr);
                    break;
                case AlarmItemResponse air:
                    message = SurveillanceResponse.CreateAlarmItemResponse(header, newPosUnit, air);
                    break;
                case ItemNotForSaleResponse iofsr:
                    message = SurveillanceResponse.CreateItemNotForSaleResponse(header, newPosUnit, iofsr);
                    break;
                case SubstanceItemsResponse sir:
                    message = SurveillanceResponse.CreateSubstanceItemsResponse(header, newPosUnit, sir);
                    break;
                // ReceivingAssistance exists only on the response side; SendRequest has no
                // matching request case.
                case ReceivingAssistanceResponse rar:
                    message = SurveillanceResponse.CreateReceivingAssistanceResponse(header, newPosUnit, rar);
                    break;
                case SaleFinishedInfoResponse sfir:
                    message = SurveillanceResponse.CreateSaleFinishedInfoResponse(header, newPosUnit, sfir);
                    break;
                case ItemsControlResponse icr:
                    message = SurveillanceResponse.CreateItemsControlResponse(header, newPosUnit, icr);
                    break;
                case LowTotalControlResponse ltcr:
                    message = SurveillanceResponse.CreateLowTotalControlResponse(header, newPosUnit, ltcr);
                    break;
                case ArticleRemovalControlResponse arcr:
                    message = SurveillanceResponse.CreateArticleRemovalControlResponse(header, newPosUnit, arcr);
                    break;
                case EmployeeControlResponse emcr:
                    message = SurveillanceResponse.CreateEmployeeControlResponse(header, newPosUnit, emcr);
                    break;
                // Unlike SendRequest, unknown response types throw instead of returning null;
                // PaperNearEmpty and CoverOpen have no response case and land here.
                default:
                    throw new NotImplementedException($"Response type {typeof(T)} is not implemented.");
            }

            // Every case that breaks has set message, and the default case throws, so execution
            // reaches this point only with a built message.
            if (message != null)
            {
                // Runs synchronously before the completed task is returned; throws if no response
                // handler was added.
                responseHandler(message);
                return Task.CompletedTask;
            }

            return null;
        }

        /// <summary>
        /// Replaces any earlier status handler. Only the most recently added one receives
        /// SendPosStatus messages.
        /// </summary>
        public void AddPosStatusHandler(Action<SurveillancePosStatus> handler)
        {
            posStatusHandler = handler;
        }

        public Task SendPosStatus(SurveillancePosStatus statusMessage)
        {
            // Delivered synchronously; throws NullReferenceException if AddPosStatusHandler was
            // never called.
            posStatusHandler(statusMessage);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Completes at once. It sends nothing and does not touch any of the handlers.
        /// </summary>
        public Task SendStartSurveillanceRequest()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The posUnit argument is ignored, and no live-sale data is produced or delivered to any
        /// handler.
        /// </summary>
        public Task SendStartLiveSaleRequest(PosUnit posUnit)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Like the start call, this ignores posUnit and finishes at once, with nothing sent and
        /// nothing to stop.
        /// </summary>
        public Task SendStopLiveSaleRequest(PosUnit posUnit)
        {
            return Task.CompletedTask;
        }
    }
}

/*
 * Client for the surveillance service connection. It starts and stops the connection and reports
 * its state and id. Handlers can be registered for incoming requests, responses and POS status. It
 * sends requests, replies, status messages, and start-surveillance or per-POS-unit live-sale start
 * and stop messages.
 */
using System;
using System.Threading.Tasks;
using Mobile.Xamarin.Features.Common.Barcode;
using Mobile.Xamarin.Infrastructure;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using SurveillanceService.Client;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Services.SurvellianceService
{
    public interface ISurvellianceServiceClient
    {
        Task StartAsync();
        bool IsConnected();
        Task StopAsync();
        /// <summary>
        /// Request handlers return a Task, while response and status handlers are synchronous
        /// actions.
        /// </summary>
        void AddRequestHandler(Func<SurveillanceRequest, Task> handler);
        void AddResponseHandler(Action<SurveillanceResponse> handler);
        void AddPosStatusHandler(Action<SurveillancePosStatus> handler);
        string GetConnectionId();
        Task SendRequest<T>(T request, PosUnit posUnit = null, string cartId = "", SurveillanceSaleInformation saleInformation = null);
        /// <summary>
        /// Sends the response as a reply to the given request.
        /// </summary>
        Task SendResponse<T>(T response, SurveillanceRequest request);
        Task SendPosStatus(SurveillancePosStatus statusMessage);
        Task SendStartSurveillanceRequest();
        Task SendStartLiveSaleRequest(PosUnit posUnit);
        Task SendStopLiveSaleRequest(PosUnit posUnit);
    }
}

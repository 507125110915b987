/*
 * Contract for the surveillance connection. It starts and stops the connection and reports its
 * state. It registers handlers, keyed by id, for incoming requests, responses, POS status,
 * reconnects and disconnects. It also sends requests, responses, status and live-sale start or
 * stop messages.
 */
using System;
using System.Threading.Tasks;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Services.SurveillanceService;

public interface ISurveillanceServiceClient
{
    Task StartAsync();
    bool IsConnected();
    bool IsDisconnected();
    Task StopAsync();

    void AddRequestHandler(
        string id,
        Func<SurveillanceRequest, Task> handler
    );

    void AddResponseHandler(
        string id,
        Action<SurveillanceResponse> handler
    );

    void AddPosStatusHandler(
        string id,
        Action<SurveillancePosStatus> handler
    );

    void AddReconnectedHandler(
        string id,
        Func<string, Task> handler
    );

    void ApplyDisconnectedHandler(string id, Func<Exception, Task> handler);

    string GetConnectionId();

    /// <summary>
    /// posUnit and saleInformation default to null despite their non-nullable types, so
    /// implementations must accept calls that omit them.
    /// </summary>
    Task SendRequest<T>(T request, PosUnit posUnit = null!, string cartId = "", SurveillanceSaleInformation saleInformation = null!);

    Task SendResponse<T>(T response, SurveillanceRequest request);

    Task SendPosStatus(SurveillancePosStatus statusMessage);

    Task SendStartSurveillanceRequest();

    Task SendStartLiveSaleRequest(PosUnit posUnit);

    Task SendStopLiveSaleRequest(PosUnit posUnit);

    Task<bool> ShowSignalRNotConnectedError();
}

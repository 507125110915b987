/*
 * Builds a hub client for one hub. It creates an access client from the given API HttpClient,
 * wraps it in an ApplicationSignalREndpointProvider and looks up the hub's connection details
 * before construction. The lookup returns the hub client URL, and it also caches the token and
 * records the endpoint that later API calls read through ApiUri.
 */
using SurveillanceService.Client.Security;

namespace SurveillanceService.Client;

public class SignalRServerlessHubClientFactory : ISignalRServerlessHubClientFactory
{
    [Obsolete("Use the CreateAsync method with HttpClient for SignalR instead")]
    public async Task<SignalRServerlessHubClient> CreateAsync(HttpClient surveillanceApiHttpClient, string hubName)
    {
        var accessKeyFetcher =
            new SignalRAccessClient(
                surveillanceApiHttpClient);
        var signalREndpointProvider = new ApplicationSignalREndpointProvider(accessKeyFetcher);
        var connectionDetails = await signalREndpointProvider.GetConnectionDetails(hubName);
        var endpoint = connectionDetails.Endpoint;
        return new SignalRServerlessHubClient(signalREndpointProvider, hubName, endpoint);
    }

    public async Task<SignalRServerlessHubClient> CreateAsync(HttpClient surveillanceApiHttpClient, string hubName,
        HttpClient signalRServerlessHttpClient)
    {
        var accessKeyFetcher =
            new SignalRAccessClient(
                surveillanceApiHttpClient);
        var signalREndpointProvider = new ApplicationSignalREndpointProvider(accessKeyFetcher);
        // The same provider is passed on, so the hub connection's token requests reuse this cached
        // lookup until it expires.
        var connectionDetails = await signalREndpointProvider.GetConnectionDetails(hubName);
        var endpoint = connectionDetails.Endpoint;
        return new SignalRServerlessHubClient(signalREndpointProvider, hubName, endpoint, signalRServerlessHttpClient);
    }
}

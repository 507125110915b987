/*
 * Wraps an injected HttpClient to fetch SignalR hub information, hub access tokens and API access
 * tokens as JSON, turning a null response body into an exception.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SurveillanceService.Contract.SignalR;

namespace SurveillanceService.Client.Security;

public class SignalRAccessClient : ISignalRAccessClient
{
    /// <summary>
    /// The path has no leading slash, so it is resolved relative to the HttpClient's BaseAddress,
    /// which must be set.
    /// </summary>
    private const string BasePath = "api/signalraccess";
    private readonly HttpClient _httpClient;
    
    public SignalRAccessClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<HubInformationResponse> GetHubInformation(string hubName)
    {
        var path = $"{BasePath}/hub/{hubName}/information";

        // GetFromJsonAsync throws on a non-success status, but returns null for a JSON null body,
        // which the ?? turns into a plain Exception.
        return await _httpClient.GetFromJsonAsync<HubInformationResponse>(path) ??
               throw new Exception($"Could not get hub information for hub {hubName}");
    }

    public async Task<HubAccessTokenResponse> GetHubAccessToken(string hubName)
    {
        var path = $"{BasePath}/hub/{hubName}/accesstoken";

        return await _httpClient.GetFromJsonAsync<HubAccessTokenResponse>(path) ??
               throw new Exception($"Could not get hub access token for hub {hubName}");
    }

    public async Task<ApiAccessTokenResponse> GetApiAccessToken(string urlPath)
    {
        // Unlike the hub calls, the target goes in the query string rather than the route.
        var path = $"{BasePath}/api/accesstoken?urlPath={urlPath}";

        return await _httpClient.GetFromJsonAsync<ApiAccessTokenResponse>(path) ??
               throw new Exception($"Could not get api access token for url path {urlPath}");
    }
}

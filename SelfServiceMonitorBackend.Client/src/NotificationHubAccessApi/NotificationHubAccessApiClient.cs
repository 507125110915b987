/*
 * Thin HTTP wrapper over the notification hub access endpoints. It issues a GET for the connection
 * string, a POST of the template map to register an installation, and a DELETE to unregister it.
 */
using TALMEVIO.Http.Client.Rest;
using SelfServiceMonitorBackend.Contracts.NotificationHubAccessApi;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitorBackend.Client.NotificationHubAccessApi;

public class NotificationHubAccessApiClient : INotificationHubAccessApiClient
{
    private readonly RestClient _client;

    public NotificationHubAccessApiClient(HttpClient httpClient)
    {
        _client = new RestClient(httpClient, "api/NotificationHubAccess/");
    }

    public async Task<string> GetConnectionString()
    {
        return await _client.GetAsJsonAsync<string>("connectionString");
    }

    public async Task RegisterDevice(string installationId, IDictionary<SurveillanceType, NotificationTemplateDetails> installationTemplateMessages)
    {
        // The installation id is the path segment, and the dictionary keyed by surveillance type
        // is sent as the JSON body.
        await _client.PostAsJsonAsync($"register/{installationId}", installationTemplateMessages);
    }

    public async Task UnregisterDevice(string installationId)
    {
        await _client.DeleteAsync($"unregister/{installationId}");
    }
}

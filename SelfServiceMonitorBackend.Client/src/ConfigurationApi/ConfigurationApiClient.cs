/*
 * Fetches a store's configuration as JSON from the "GetConfiguration" route. The parameterless
 * overload is marked obsolete and forwards to the store-specific one.
 */
using TALMEVIO.Http.Client.Rest;
using SelfServiceMonitorBackend.Contracts.ConfigurationApi;

namespace SelfServiceMonitorBackend.Client.ConfigurationApi;

public class ConfigurationApiClient : IConfigurationApiClient
{
    private readonly RestClient _client;

    public ConfigurationApiClient(HttpClient httpClient)
    {
        _client = new RestClient(httpClient, "api/Configuration/");
    }

    /// <summary>
    /// [Obsolete - for internal use only, creates issues on control room app]
    /// </summary>
    [Obsolete("Fetching configuration without providing store number is out of support and might give incomplete results. Use overload that accepts store number as parameter instead.")]
    public async Task<Configuration> GetConfiguration()
    {
        // Forwards store number 0, so both overloads reach the same route.
        return await GetConfiguration(0);
    }

    /// <summary>
    /// Get Configuration
    /// </summary>
    public Task<Configuration> GetConfiguration(int storeNumber)
    {
        // Returns the wrapper's task directly without awaiting it. The store number becomes the
        // last path segment.
        return _client.GetAsJsonAsync<Configuration>($"GetConfiguration/{storeNumber}");
    }
}

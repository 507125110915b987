/*
 * Asks the login API for a sign-in authority URL returned as a JSON string. The URL is either
 * tenant-specific, with the tenant id appended as a path segment, or generic, without it.
 */
using TALMEVIO.Http.Client.Rest;

namespace SelfServiceMonitorBackend.Client.LoginApi;

public class LoginApiClient : ILoginApiClient
{
    private readonly RestClient _client;

    public LoginApiClient(HttpClient httpClient)
    {
        _client = new RestClient(httpClient, "api/LoginApi/");
    }

    public async Task<string> GetTenantLoginUrl(string tenantId)
    {
        return await _client.GetAsJsonAsync<string>($"authorityUrl/{tenantId}");
    }

    public async Task<string> GetLoginUrl()
    {
        return await _client.GetAsJsonAsync<string>("authorityUrl");
    }
}

namespace SelfServiceMonitorBackend.Client.LoginApi;

/// <summary>
/// Supplies the sign-in addresses a client needs before a user can authenticate.
/// </summary>
public interface ILoginApiClient
{
    /// <summary>
    /// Get the URL to which a request can be sent to get a tenant specific sign in page.
    /// </summary>
    /// <param name="tenantId">The b2c tenant identifier.</param>
    Task<string> GetTenantLoginUrl(string tenantId);

    /// <summary>
    /// Get the URL to which a request can be sent to get a generic sing in page.
    /// </summary>
    Task<string> GetLoginUrl();
}

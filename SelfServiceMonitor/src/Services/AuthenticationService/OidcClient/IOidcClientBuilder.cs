/*
 * Fluent OIDC client builder. Chained calls set cashier credentials and choose on-prem login for a
 * tenant or the default login. BuildAndRegister then builds the client, either asynchronously or
 * for a given login URL.
 */
using System.Threading.Tasks;
using IdentityModel.OidcClient;

namespace SelfServiceMonitor.Services.AuthenticationService.OidcClient
{
    public interface IOidcClientBuilder
    {
        Task<IdentityModel.OidcClient.OidcClient> BuildAndRegister();
        IdentityModel.OidcClient.OidcClient BuildAndRegister(string loginUrl);
        IOidcClientBuilder SetCashierCredentials(string cashierNo, string pin);
        IOidcClientBuilder UseOnPremLogin(string tenantId);
        IOidcClientBuilder UseDefaultLogin();
    }
}

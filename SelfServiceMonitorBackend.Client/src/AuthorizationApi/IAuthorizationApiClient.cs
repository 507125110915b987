/*
 * Contract for fetching the current user's accessible stores, permissions, language and region.
 */
using SelfServiceMonitorBackend.Contracts.AuthorizationApi;

namespace SelfServiceMonitorBackend.Client.AuthorizationApi;

public interface IAuthorizationApiClient
{
    Task<UserAccess> GetUserAccess();
}

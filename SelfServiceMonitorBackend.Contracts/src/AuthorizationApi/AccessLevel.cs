/*
 * Enumerates permission scopes: every store, or only a chosen set of stores.
 */
namespace SelfServiceMonitorBackend.Contracts.AuthorizationApi
{
    public enum AccessLevel
    {
        AllStores,
        SelectedStores,
    }
}

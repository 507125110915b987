/*
 * Builds a user's access summary from two GET calls made one after the other: the user profile
 * first, then the full store list. The profile's store access level decides whether every store
 * counts as accessible or only those whose numbers the profile lists. Permission names from the
 * scoped and unscoped profile lists are parsed into cashier operations, ignoring case, and names
 * that fail to parse are dropped. The result carries stores, permissions, language and region.
 */
using TALMEVIO.Http.Client.Rest;
using SelfServiceMonitorBackend.Contracts.AuthorizationApi;
using CashierOperation = SelfServiceMonitorBackend.Contracts.AuthorizationApi.CashierOperation;

namespace SelfServiceMonitorBackend.Client.AuthorizationApi;

public class AuthorizationApiClient : IAuthorizationApiClient
{
    private readonly RestClient _client;

    public AuthorizationApiClient(HttpClient httpClient)
    {
        _client = new RestClient(httpClient, "api/");
    }

    public async Task<UserAccess> GetUserAccess()
    {
        var userProfile = await _client.GetAsJsonAsync<ChainWeb.Shell.Contracts.Users.UserProfile>("UserProfiles");

        var allStores = await _client.GetAsJsonAsync<IEnumerable<Contracts.StoreApi.StoreInfo>>("StoreApi");

        // Example: selected-store access listing stores 3 and 7 keeps only the store entries
        // numbered 3 or 7. The Where query is deferred, so it runs again each time it is
        // enumerated.
        var accessibleStores =
                userProfile.UserPermissions.StoreAccess.Level == ChainWeb.Shell.Contracts.Users.StoreAccessLevel.AllStores
                    ? allStores
                    : allStores.Where(x => userProfile.UserPermissions.StoreAccess.Stores.Select(p => p.StoreNo).Contains(x.StoreNo));

        var permissions = new List<UserPermission>();

        // Each scoped permission carries its own store access, so its level and store numbers come
        // from that entry and not from the profile.
        userProfile.UserPermissions.ScopedPermissions.ForEach(p =>
            {
                if (Enum.TryParse(p.Permission, true, out CashierOperation permission))
                {
                    permissions.Add(new UserPermission
                    {
                        CashierOperation = permission,
                        AccessLevel = p.StoreAccess.Level == ChainWeb.Shell.Contracts.Users.StoreAccessLevel.AllStores ? AccessLevel.AllStores : AccessLevel.SelectedStores,
                        StoreNumbers = p.StoreAccess.Stores.Select(s => s.StoreNo)
                    });
                }
            }
        );

        userProfile.UserPermissions.Permissions.ForEach(p =>
            {
                // Unscoped permissions take the profile-wide level and the accessible stores
                // computed above. An operation present in both lists yields two entries.
                if (Enum.TryParse(p, true, out CashierOperation permission))
                {

                    permissions.Add(new UserPermission
                    {
                        CashierOperation = permission,
                        AccessLevel = userProfile.UserPermissions.StoreAccess.Level == ChainWeb.Shell.Contracts.Users.StoreAccessLevel.AllStores ? AccessLevel.AllStores : AccessLevel.SelectedStores,
                        StoreNumbers = accessibleStores.Select(x => x.StoreNo)
                    });
                }
            }
        );


         return new UserAccess
        {
            AccessibleStores = accessibleStores,
            UserPermissions  = permissions,
            Language = userProfile.Language,
            Region = userProfile.Region
        };
    }
}

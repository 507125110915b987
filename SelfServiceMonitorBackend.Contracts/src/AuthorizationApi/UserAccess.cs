/*
 * Holds what a user may reach: the stores they can see, their per-operation permissions, and their
 * language and region.
 */
using SelfServiceMonitorBackend.Contracts.StoreApi;
using System.Collections.Generic;

namespace SelfServiceMonitorBackend.Contracts.AuthorizationApi
{
    public class UserAccess
    {
        public IEnumerable<StoreInfo> AccessibleStores { get; set; }
        public List<UserPermission> UserPermissions { get; set; }
        public string Language { get; set; }
        public string Region { get; set; }
    }
}

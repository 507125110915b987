/*
 * Combines a store access with unscoped permission codes and with permissions that each carry
 * their own StoreAccess.
 */
using System.Collections.Generic;

namespace ChainWeb.Shell.Contracts.Users
{
    public class UserPermissions
    {
        public StoreAccess StoreAccess { get; set; }

        public List<string> Permissions { get; set; }

        public List<ScopedPermission> ScopedPermissions { get; set; }
    }
}

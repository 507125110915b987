/*
 * Describes a user for export: identity and name fields, the full UserPermissions, a Cashier with
 * hashed credentials, and unscoped and store-scoped role lists. No property is initialized, so any
 * of them may be null.
 */
using System;
using System.Collections.Generic;
using ChainWeb.Shell.Contracts.Users;

namespace ChainWeb.Shell.Contracts.Users.Integrations.Export
{
    public class User
    {
        /// <summary>
        /// Fixed type label for this payload, distinct from the one on the import User.
        /// </summary>
        public const string BlobType = "UserManagement.User.Export";

        public string Username { get; set; }

        public string ExternalUserIdentifier { get; set; }

        public string Email { get; set; }

        public string DisplayName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public UserPermissions UserPermissions { get; set; }

        public Cashier Cashier { get; set; }

        [Obsolete("Use Cashier field. Get the stores from UserPermissions.")]
        public List<CashierInStore> UserCashiers { get; set; }

        public List<Integrations.Role> Roles { get; set; }

        public List<ScopedRole> ScopedRoles { get; set; }
    }
}

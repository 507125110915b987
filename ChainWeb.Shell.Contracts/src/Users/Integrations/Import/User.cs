/*
 * Describes a user to import: identity and name fields, a cashier number, unscoped and
 * store-scoped roles, a top-level StoreAccess and a KeepExistingRoles flag. Unlike the export form
 * it carries no permissions or credential hashes.
 */
using System.Collections.Generic;

namespace ChainWeb.Shell.Contracts.Users.Integrations.Import
{
    public class User
    {
        /// <summary>
        /// Fixed type label for this payload, distinct from the one on the export User.
        /// </summary>
        public const string BlobType = "UserManagement.User.Import";

        public string Username { get; set; }

        public string ExternalUserIdentifier { get; set; }

        public string Email { get; set; }

        public string DisplayName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public Cashier Cashier { get; set; }

        public List<Integrations.Role> Roles { get; set; }

        public List<ScopedRole> ScopedRoles { get; set; }

        public StoreAccess StoreAccess { get; set; }

        public bool KeepExistingRoles { get; set; }
    }
}

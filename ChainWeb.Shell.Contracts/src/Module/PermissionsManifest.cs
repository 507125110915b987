/*
 * Bundles a module's permission groups and permissions; both lists start null.
 */
using System.Collections.Generic;

namespace ChainWeb.Shell.Contracts.Module
{
    public class PermissionsManifest
    {
        public List<PermissionGroupManifest> Groups { get; set; }

        public List<PermissionManifest> Permissions { get; set; }
    }
}

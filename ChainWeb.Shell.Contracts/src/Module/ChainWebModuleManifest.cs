/*
 * Describes a module to the shell: its code, localized display name and description, an SVG icon,
 * and its permission and menu manifests. No property is initialized, so each starts null.
 */
using ChainWeb.Shell.Contracts.Common;

namespace ChainWeb.Shell.Contracts.Module
{
    public class ChainWebModuleManifest
    {
        public string ModuleCode { get; set; }

        public ResourceStrings DisplayName { get; set; }

        public ResourceStrings Description { get; set; }

        public string SvgIcon { get; set; }

        public PermissionsManifest Permissions { get; set; }

        public MenuManifest Menu { get; set; }
    }
}

using System.Collections.Generic;
using ChainWeb.Shell.Contracts.Menu;
using ChainWeb.Shell.Contracts.Module;

namespace ChainWeb.Shell.Contracts.Application
{
    /// <summary>
    /// This class houses the per-tenant settings.
    /// </summary>
    public class ChainWebApplicationTenant
    {
        /// <summary>
        /// The name of the tenant. This should not be confused with TenantAuthority,
        /// although they are equal in the demo. The tenant authority should be a domain
        /// name, whereas the tenant should be a code.
        /// </summary>
        public string TenantId { get; set; }

        /// <summary>
        /// The types and codes of roles that should be used in the application.
        /// This is a basis for the menu's behaviour and tile definition.
        /// </summary>
        public List<ChainWebModuleRole> ApplicationRoles { get; set; }

        /// <summary>
        /// The menu definition of the current application. This is only applied
        /// when the applicatin runs localhost. Otherwise, it is the applications
        /// responsiblility to set it up based on the deployment environment.
        /// </summary>
        public Menu.Menu Menu { get; set; }
    }
}

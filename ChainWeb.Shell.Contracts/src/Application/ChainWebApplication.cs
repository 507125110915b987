/*
 * Application-wide settings: app and API client IDs, the authority, a localized display name,
 * tenant list, tenant API settings and external identity providers. DisplayName starts as an empty
 * case-insensitive ResourceStrings, so it is non-null after construction.
 */
using System.Collections.Generic;
using ChainWeb.Shell.Contracts.Common;

namespace ChainWeb.Shell.Contracts.Application
{
    public class ChainWebApplication
    {
        public string AppClientId { get; set; }

        public string ApiClientId { get; set; }

        public string Authority { get; set; }

        public ResourceStrings DisplayName { get; set; } = new ResourceStrings();

        public string ConnectSrcExtension { get; set; }

        public List<ChainWebApplicationTenant> Tenants { get; set; }

        public ChainWebApiSettings TenantApi { get; set; }

        public ExternalIdentityProviders ExternalIdentityProviders { get; set; }
    }
}

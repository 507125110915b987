/*
 * Keys tenant configurations by string; the dictionary starts empty, case-sensitive and non-null.
 */
using System.Collections.Generic;

namespace ChainWeb.Shell.Contracts.Configuration
{
    public class TenantConfigurations
    {
        public Dictionary<string, TenantConfiguration> TenantsConfigurations { get; set; } = new Dictionary<string, TenantConfiguration>();
    }
}

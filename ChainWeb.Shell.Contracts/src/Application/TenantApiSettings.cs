/*
 * Adds no members; inherits BaseAddress, ResourceId and the derived IsDevelopment and
 * IsRunningOnLocalhost checks unchanged.
 */
namespace ChainWeb.Shell.Contracts.Application
{
    public class TenantApiSettings : ChainWebApiSettings
    {
    }
}

/*
 * Pairs a StoreInfo with a tenant id string and holds no logic.
 */
using SelfServiceMonitorBackend.Contracts.StoreApi;

namespace SelfServiceMonitor.Models.Authentication
{
    public class StoreQrCode
    {
        public StoreInfo StoreInfo { get; set; }
        public string TenantId { get; set; }
    }
}

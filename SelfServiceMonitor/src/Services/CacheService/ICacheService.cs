/*
 * Contract for reading cached data asynchronously: one call returns cache entries for cash
 * registers, the other cache entries for POS units.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SelfServiceMonitorBackend.Client.CachedControlsApi;
using SelfServiceMonitorBackend.Contracts;

namespace SelfServiceMonitor.Services.CacheService
{
    public interface ICacheService
    {
        Task<IEnumerable<CacheEntryForCashRegister>> GetRegistersFromCache();
        Task<IEnumerable<CacheEntryForPosUnit>> GetCachedControls();
    }
}

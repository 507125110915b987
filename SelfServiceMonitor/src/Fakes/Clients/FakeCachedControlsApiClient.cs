using SelfServiceMonitorBackend.Client.CachedControlsApi;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Fakes.Clients
{
    class FakeCachedControlsApiClient : ICachedControlsApiClient
    {
        /// <summary>
        /// Yields null rather than an empty sequence, so callers must null-check before
        /// enumerating.
        /// </summary>
        public Task<IEnumerable<CacheEntryForPosUnit>> GetControls(int storeNumber)
        {
            return Task.FromResult((IEnumerable<CacheEntryForPosUnit>)null);
        }

        /// <summary>
        /// Like GetControls, this returns a finished task whose result is null, so register lists
        /// read from it need the same null check.
        /// </summary>
        public Task<IEnumerable<SelfServiceMonitorBackend.Contracts.CacheEntryForCashRegister>> GetRegisters(int storeNumber)
        {
            return Task.FromResult((IEnumerable<SelfServiceMonitorBackend.Contracts.CacheEntryForCashRegister>)null);
        }
    }
}

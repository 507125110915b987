/*
 * Per-store cache lookups: GetControls yields POS unit controls, and GetRegisters may yield null
 * instead of registers.
 */
using SelfServiceMonitorBackend.Contracts;

namespace SelfServiceMonitorBackend.Client.CachedControlsApi;

public interface ICachedControlsApiClient
{
    Task<IEnumerable<CacheEntryForPosUnit>> GetControls(int storeNumber);
    Task<IEnumerable<CacheEntryForCashRegister>?> GetRegisters(int storeNumber);
}

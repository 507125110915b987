/*
 * Caches one POS unit's cart ids, keyed by sale state: current, previous, one before.
 */
using System.Collections.Generic;

namespace SelfServiceMonitorBackend.Contracts.SalesHistoryApi
{
    public class CacheEntryForCartHistory
    {
        public int PosUnitNumber { get; set; }
        public Dictionary<SaleState, string> CartIDHistory { get; set; }
    }
}

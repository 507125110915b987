/*
 * Cache record that holds, for one POS unit, at most one cart ID per sale state.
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

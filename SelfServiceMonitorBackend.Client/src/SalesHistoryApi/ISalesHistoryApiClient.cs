/*
 * Contract for one POS unit's sales history in a store, which may be null.
 */
using SelfServiceMonitorBackend.Contracts.SalesHistoryApi;

namespace SelfServiceMonitorBackend.Client.SalesHistoryApi;

public interface ISalesHistoryApiClient
{
    Task<SaleHistory?> GetSalesHistoryForCacheRegister(int storeNumber, int posNumber);
}

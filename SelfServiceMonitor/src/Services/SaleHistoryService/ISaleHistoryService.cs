/*
 * Contract to fetch the sale history of one POS number in one store; the caller may pass a token
 * to cancel.
 */
using System.Threading;
using System.Threading.Tasks;
using SelfServiceMonitorBackend.Contracts.SalesHistoryApi;

namespace SelfServiceMonitor.Services.SaleHistoryService
{
    public interface ISaleHistoryService
    {
        Task<SaleHistory> GetCashRegisterHistory(int storeNumber, int posNumber, CancellationToken cancellationToken = default);
    }
}

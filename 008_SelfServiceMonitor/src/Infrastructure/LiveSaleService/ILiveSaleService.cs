using System.Threading.Tasks;
using SelfServiceMonitorBackend.Contracts.StoreApi;

namespace SelfServiceMonitor.Infrastructure.LiveSaleService
{
    /// <summary>
    /// Starts and stops live viewing of a sale.
    /// </summary>
    public interface ILiveSaleService
    {
        Task StartViewingLiveSale();
        /// <summary>
        /// Stopping should pair with each start so the lane stops streaming.
        /// </summary>
        Task StopViewingLiveSale();
    }
}

using System.Threading.Tasks;
using SelfServiceMonitorBackend.Contracts.StoreApi;

namespace SelfServiceMonitor.Infrastructure.LiveSaleService
{
    /// <summary>
    /// Starts and stops live viewing of a sale.
    /// </summary>
    public interface ILiveSaleService
    {
        /// <summary>
        /// The lane whose sale is being watched, or null.
        /// </summary>
        SelfServiceMonitor.Models.PosUnitRow ObservedPosUnit { get; }

        Task StartViewingLiveSale();
        /// <summary>
        /// Stopping should pair with each start so the lane stops streaming.
        /// </summary>
        Task StopViewingLiveSale();
    }
}

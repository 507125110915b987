using System.Threading.Tasks;
using SelfServiceMonitor.Features.Common.Checkout;
using SelfServiceMonitor.Features.Common.ReturnsReferral;
using SelfServiceMonitor.Features.Common.SignatureReceipt;
using SelfServiceMonitor.Features.Common.StatementReceipt;
using SelfServiceMonitor.Features.Common.SurveillanceControlAlert;
using SelfServiceMonitor.Infrastructure.LaneService;
using SelfServiceMonitor.Infrastructure.LiveSaleService.QueueLaneService;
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

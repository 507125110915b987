/*
 * A plain holder for a scanned line's display texts, quantity and total; it raises no change
 * notifications.
 */
using SurveillanceService.Contract.Common;

namespace SelfServiceMonitor.Models
{
    public class LastScannedItem
    {
        public string ItemText { get; set; }
        public string SizeText { get; set; }
        public ItemQuantity Quantity { get; set; }
        public decimal Total { get; set; }
    }
}

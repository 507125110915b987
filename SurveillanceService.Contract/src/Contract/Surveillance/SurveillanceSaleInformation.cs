/*
 * Sale summary for surveillance: item and deleted-item counts, sale total, optional currency and
 * member number, and the last scanned receipt item, which may be null.
 */
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.ReceiptApi;

namespace SurveillanceService.Contract.Surveillance
{
    public class SurveillanceSaleInformation
    {
        public int NumberOfItems { get; set; }
        public int NumberOfItemsDeleted { get; set; }
        public decimal SaleTotal { get; set; }
        public CurrencyCode? Currency { get; set; }
        public string? MemberNumber { get; set; }
        public ReceiptItem? LastScannedItem { get; set; }
    }
}

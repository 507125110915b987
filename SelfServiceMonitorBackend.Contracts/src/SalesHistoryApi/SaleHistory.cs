/*
 * Pairs a POS unit number with its last two receipts, newest in PreviousReceipt.
 */
namespace SelfServiceMonitorBackend.Contracts.SalesHistoryApi
{
    public class SaleHistory
    {
        public int PosUnitNumber { get; set; }
        public PosReceipt PreviousReceipt { get; set; }
        public PosReceipt OneBeforePreviousReceipt { get; set; }
    }
}

/*
 * Identifies a receipt by tenant, store, POS and sequence number and formats them as one
 * dash-joined key.
 */
namespace SurveillanceService.Contract.ReceiptApi
{
    public class ReceiptIdentificator
    {
        public int StoreNumber { get; set; }
        public int PosNumber { get; set; }
        public int SequenceNumber { get; set; }
        public string? TenantId { get; set; }

        public ReceiptIdentificator() { }
        public ReceiptIdentificator(string tenantId, int storeNumber, int posNumber, int sequenceNumber)
        {
            TenantId = tenantId;
            StoreNumber = storeNumber;
            PosNumber = posNumber;
            SequenceNumber = sequenceNumber;
        }

        /// <summary>
        /// Tenant "A", store 12, POS 3 and sequence 456 give "A-12-3-456"; a null TenantId makes
        /// the string start with a dash.
        /// </summary>
        public override string ToString()
        {
            return $"{TenantId}-{StoreNumber}-{PosNumber}-{SequenceNumber}";
        }
    }
}

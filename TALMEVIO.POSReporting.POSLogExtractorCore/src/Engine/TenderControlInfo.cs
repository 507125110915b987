/*
 * Describes one tender control entry by type, amount, count, currency, text and an optional reason
 * code.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class TenderControlInfo
    {
        /// <summary>
        /// Starts with a count of one, a zero amount and no reason code, so callers only need to
        /// set the values that differ.
        /// </summary>
        public TenderControlInfo()
        {
            OriginalFaceAmount = 0.0M;
            Count = 1;
            ReasonCode = null;
            ReasonCodeType = ReasonCodesTypes.NoReasonCode;
        }

        public string TenderControlType { get; set; }

        public decimal OriginalFaceAmount { get; set; }

        public int Count { get; set; }

        public int? ReasonCode { get; set; }

        public ReasonCodesTypes ReasonCodeType { get; set; }
        public string CurrencyCode { get; set; }
        public string Text { get; set; }
    }
}

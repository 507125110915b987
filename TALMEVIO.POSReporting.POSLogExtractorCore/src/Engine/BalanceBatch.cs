namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Transaction class containing generic balance transaction inforamtion.
    /// </summary>
    public class BalanceBatch
    {
        /// <summary>
        /// Batch number
        /// </summary>
        public string BatchNumber { get; set; }

        /// <summary>
        /// Amount
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Currency.
        /// </summary>
        public string CurrencyCode { get; set; }
    }
}

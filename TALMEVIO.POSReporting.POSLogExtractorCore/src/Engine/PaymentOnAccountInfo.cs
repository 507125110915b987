namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// A payment on an account, carried as a line so it shares sequence, time and direction with
    /// other lines.
    /// </summary>
    public class PaymentOnAccountInfo : LineInfo
    {
        /// <summary>
        /// Amount to be paid on the Payement On Account 
        /// </summary>
        public decimal OriginalFaceAmount { get; set; }

        /// <summary>
        /// Account number for the Payement On Account
        /// </summary>
        public string AccountNumber { get; set; }

        /// <summary>
        /// Invoice number for the Payement On Account
        /// </summary>
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Reference Number for the Payement On Account
        /// </summary>
        public string ReferenceNumber { get; internal set; }

        /// <summary>
        /// Reference Text for the Payement On Account
        /// </summary>
        public string ReferenceText { get; internal set; }
    }
}

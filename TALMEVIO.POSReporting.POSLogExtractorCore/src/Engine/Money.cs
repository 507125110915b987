namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Currency code and amount - used in <see cref="PriceChange"/>
    /// </summary>
    public class Money
    {
        /// <summary>
        /// Not checked or normalised. Whatever code the log contains is stored as is.
        /// </summary>
        public string CurrencyCode { get; set; }
        public decimal Amount { get; set; }

        /// <summary>
        /// Amount and CurrencyCode are taken as given. A null code or a negative amount is not
        /// rejected.
        /// </summary>
        public Money(string currencyCode, decimal amount)
        {
            CurrencyCode = currencyCode;
            Amount = amount;
        }
    }
}

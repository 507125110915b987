namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Units for tender balances
    /// </summary>
    public class BalanceTenderUnits
    {
        /// <summary>
        /// Type of unit
        /// </summary>
        public BalanceTenderUnitsType Type { get; set; }


        /// <summary>
        /// Unit value
        /// </summary>
        public decimal? TypeValue { get; set; }


        /// <summary>
        /// Currency amount
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Currency.
        /// </summary>
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Exchange rate
        /// </summary>
        public decimal ExchangeRate { get; set; }

        /// <summary>
        /// Service charge
        /// </summary>
        public decimal ServiceCharge { get; set; }


    }
}

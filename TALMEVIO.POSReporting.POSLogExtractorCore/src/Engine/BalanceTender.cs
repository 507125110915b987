using System.Collections.Generic;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Tenders Balances
    /// </summary>
    public class BalanceTender
    {
        /// <summary>
        /// Tender type
        /// </summary>
        public TenderType TenderType { get; set; }

        /// <summary>
        /// Unit Balances
        /// </summary>
        public List<BalanceTenderUnits> BalanceTenderUnits { get; set; }

        /// <summary>
        /// Instantiates the balance tender
        /// </summary>
        public BalanceTender()
        {
            // Starts with an empty list so callers can add units without a null check.
            BalanceTenderUnits = new List<BalanceTenderUnits>();
        }
    }
}

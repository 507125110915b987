namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// The trigger condition of a campaign's discount group, as met by the line's quantity.
    /// </summary>
    public class DiscountGroupCondition
    {
        /// <summary>
        /// The campaign that holds the discount group condition (Trigger).
        /// </summary>
        public string CampaignReference { get; set; }

        /// <summary>
        /// The external reference 
        /// </summary>
        public string ExternalReference { get; set; }

        /// <summary>
        /// The quantity of items on the line
        /// </summary>
        public decimal Quantity { get; set; }
    }
}

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains address info
    /// </summary>
    public class Address
    {
        /// <summary>
        /// Street name
        /// </summary>
        public string Street { get; set; }
        /// <summary>
        /// Second street name
        /// </summary>
        public string Street2 { get; set; }
        /// <summary>
        /// City
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// Zip code
        /// </summary>
        public string Zip { get; set; }
        /// <summary>
        /// Country
        /// </summary>
        public string Country { get; set; }
        /// <summary>
        /// Country code
        /// </summary>
        public string CountryCode { get; set; }
    }
}

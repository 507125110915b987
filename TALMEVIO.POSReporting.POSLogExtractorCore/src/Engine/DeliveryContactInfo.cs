namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains info about delivery contact info
    /// </summary>
    public class DeliveryContactInfo
    {
        /// <summary>
        /// Full name of the person to contact
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// Email of the person to contact
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// Mobile phone of the person to contact
        /// </summary>
        public string MobilePhone { get; set; }
    }
}

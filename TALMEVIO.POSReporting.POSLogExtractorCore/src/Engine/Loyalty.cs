namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Loyalty membership attached to a transaction; TransactionInfo.LoyaltyNumber reads its number
    /// from here and gives null when no Loyalty is set.
    /// </summary>
    public class Loyalty
    {
        public string LoyaltyNumber { get; set; }

        public string ExternalLoyaltyNumber { get; set; }

        public string IdentificationType { get; set; }

        /// <summary>
        /// Social security number
        /// </summary>
        public string IdentificationNumber { get; set; }

        /// <summary>
        /// Current account balance
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// A ValidationMode for the membership; the same enum marks tender and coupon validation.
        /// </summary>
        public ValidationMode Validation { get; set; }

        public string AssociationID { get; set; }

        public string LoyaltyProgramID { get; set; }

        public MemberType MemberType { get; set; }

        /// <summary>
        /// Benefit breakdown for this member; may be null, since nothing here creates it.
        /// </summary>
        public MemberBenefits MemberBenefits { get; set; }

        /// <summary>
        /// Company the card belongs to
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// Card number of the loyalty card
        /// </summary>
        public string LoyaltyCardNumber { get; set; }
    }
}

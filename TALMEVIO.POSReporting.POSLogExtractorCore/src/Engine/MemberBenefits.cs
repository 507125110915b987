/*
 * Holds six decimal benefit amounts for a Loyalty record; nothing here computes a total, so each
 * amount is set independently.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class MemberBenefits
    {
        public decimal TotalDiscount { get; set; }

        public decimal PurchaseReturn { get; set; }

        public decimal MemberDiscount { get; set; }

        public decimal CouponDiscount { get; set; }

        public decimal TotalMemberBenefit { get; set; }

        public decimal PaymentCardBenefit { get; set; }
    }
}

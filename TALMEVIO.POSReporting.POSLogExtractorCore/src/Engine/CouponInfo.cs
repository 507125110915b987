using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// A coupon as redeemed in a transaction, with its validation and commit state. CouponReference
    /// is the lighter per-article link to a coupon.
    /// </summary>
    public class CouponInfo
    {
        /// <summary>
        /// The coupon id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// The id of transaction of coupon
        /// </summary>
        public string TransactionId { get; set; }
        /// <summary>
        /// EAN code
        /// </summary>
        public string Ean { get; set; }
        /// <summary>
        /// Coupon amount
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// External coupon id
        /// </summary>
        public string ExternalReference { get; set; }
        /// <summary>
        /// Who issued coupon
        /// </summary>
        public string Provider { get; set; }
        /// <summary>
        /// Coupon usage counter
        /// </summary>
        public int CouponUsageCount { get; set; }
        /// <summary>
        /// Coupon validation result
        /// </summary>
        public ValidationMode ValidationMode { get; set; }
        /// <summary>
        /// Internal state of coupon validation
        /// </summary>
        public bool IsCommitted { get; set; }
        /// <summary>
        /// Coupon type
        /// </summary>
        public string TypeCode { get; set; }
        /// <summary>
        /// Info about discount group, where this coupon belongs
        /// </summary>
        public DiscountGroup DiscountGroup { get; set; }
        /// <summary>
        /// Coupon campaign reference (discount id)
        /// </summary>
        public string CampaignReference { get; set; }
        /// <summary>
        /// The time when coupon was redeemed
        /// </summary>
        public DateTimeOffset? Timestamp { get; set; }
    }
}

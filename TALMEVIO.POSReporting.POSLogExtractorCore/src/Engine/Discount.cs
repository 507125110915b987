using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains info about applied discount
    /// </summary>
    public class Discount
    {
        /// <summary>
        /// Discount amount
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// >Discount quantity
        /// </summary>
        public decimal Quantity { get; set; }
        /// <summary>
        /// Discount percentage
        /// </summary>
        public decimal PercentValue { get; set; }

        /// <summary>
        /// Internal
        /// </summary>
        public bool Internal { get; set; }

        /// <summary>
        /// Employee
        /// </summary>
        public bool Employee { get; set; }
        /// <summary>
        /// Discount reason text
        /// </summary>
        public string ReasonText { get; set; }
        /// <summary>
        /// Discount reason code id
        /// </summary>
        public int ReasonId { get; set; }
        /// <summary>
        /// Pos or customer
        /// </summary>
        public DiscountEffect Effect { get; set; }
        /// <summary>
        /// Prifac, linedisc, etc
        /// </summary>
        public DiscountType Type { get; set; }
        /// <summary>
        /// The discount group this discount came from. It may be null when the discount is not tied
        /// to any group.
        /// </summary>
        public DiscountGroup DiscountGroup { get; set; }

        /// <summary>
        /// The time where this discount was identified for an article (if the source system is POSTRO).
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime IdentityTime { get; set; }

        /// <summary>
        /// The time where this discount was identified for an article (if the source system is POSTRO).
        /// </summary>
        public DateTimeOffset IdentityTimeOffset { get; set; }
    }
}

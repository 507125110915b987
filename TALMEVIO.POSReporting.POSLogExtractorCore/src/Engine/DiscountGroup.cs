using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contians info about discount group
    /// </summary>
    public class DiscountGroup
    {
        /// <summary>
        /// Discount group type
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// External discount id in case of fiskalizacja type
        /// </summary>
        public string ExternalReference { get; set; }
        /// <summary>
        /// Campaign discount id
        /// </summary>
        public string CampaignReference { get; set; }
        /// <summary>
        /// Discount campaign tag
        /// </summary>
        public string CampaignTag { get; set; }
        /// <summary>
        /// Discount id in database
        /// </summary>
        public string DatabaseId { get; set; }
        /// <summary>
        /// Discount campaign type id
        /// </summary>
        public string CampaignTypeId { get; set; }
        /// <summary>
        /// Discount amount
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// Discount name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The effect on the line level that this discount group has after being evaluated.
        /// Possible Values: "No", "YesNoAmounts", "YesNewPrice", "YesNewAmount", "YesNewPercent"
        /// </summary>
        public DiscountGroupEffectType Effect { get; set; }

        /// <summary>
        /// The time where this discount was identified for an article (if the source system is POSTRO).
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime IdentityTime { get; set; }

        /// <summary>
        /// The time where this discount was identified for an article (if the source system is POSTRO).
        /// </summary>
        public DateTimeOffset IdentityTimeOffset { get; set; }

        /// <summary>
        /// Determines whether the customer must be on a loyalty card (member id) to apply this discount group (condition/trigger)
        /// </summary>
        public bool MustBeMember { get; set; }
    }
}

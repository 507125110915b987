using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Times when the article and its price were identified. Each DateTime property has a
    /// DateTimeOffset twin that should be used instead of it.
    /// </summary>
    public class IdentityTime
    {
        /// <summary>
        /// The time where the article was identified
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime Article { get; set; }

        /// <summary>
        /// The time where the article was identified
        /// </summary>
        public DateTimeOffset ArticleOffset { get; set; }

        /// <summary>
        /// The time where the price on the article was identified
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime Price { get; set; }

        /// <summary>
        /// The time where the price on the article was identified
        /// </summary>
        public DateTimeOffset PriceOffset { get; set; }
    }
}

using System;
using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Coupon reference info
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Scope = "type", Justification = "To keep in line with Contoso ERP")]
    public class CouponReference
    {
        /// <summary>
        /// Coupon id.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        public string CouponId { get; set; }

        /// <summary>
        /// Bundle id.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        public string BundleId { get; set; }
        /// <summary>
        /// External coupon reference.
        /// </summary>
        public string ExternalReference { get; set; }
        /// <summary>
        /// EAN code of coupon.
        /// </summary>
        public string EanCode { get; set; }
        /// <summary>
        /// Coupon type code
        /// </summary>
        public string TypeCode { get; set; }
    }
}

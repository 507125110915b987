using System;
using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Subtotal discount total discount amount by type
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Scope = "type", Justification = "To keep in line with Contoso ERP")]
    public class DiscountTotal
    {
        /// <summary>
        /// Discount type id
        /// </summary>
        public DiscountType Type { get; set; }
        /// <summary>
        /// Amount of discount in given type
        /// </summary>
        public decimal Amount { get; set; }
    }
}

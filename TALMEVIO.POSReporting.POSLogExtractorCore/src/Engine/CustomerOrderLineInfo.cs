using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains info about customer order line
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Continue", Justification = "To keep in line with Contoso ERP")]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Scope = "type", Justification = "To keep in line with Contoso ERP")]
    public class CustomerOrderLineInfo
    {
        /// <summary>
        /// Number of line
        /// </summary>
        public string LineNumber { get; set; }
        /// <summary>
        /// Discounts applied for this order line
        /// </summary>
        public List<Discount> Discounts { get; set; }

        /// <summary>
        /// Tells the direction of the order line.
        /// </summary>
        public Direction? Direction { get; set; }
    }
}

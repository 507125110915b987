using System;
using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains delivery details
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Scope = "type", Justification = "To keep in line with Contoso ERP")]
    public class DeliveryDetails
    {
        /// <summary>
        /// Delivery method
        /// </summary>
        public string DeliveryMethod { get; set; }
        /// <summary>
        /// ID of the delivery point
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        public string DeliveryPointId { get; set; }
        /// <summary>
        /// Name of the delivery point
        /// </summary>
        public string DeliveryPointName { get; set; }
        /// <summary>
        /// Prefered datetime for delivery
        /// </summary>
        public DateTime? PreferredDateTime { get; set; }
        /// <summary>
        /// Delivery point opening hours
        /// </summary>
        public OpeningHours OpeningHours { get; set; }
    }
}

using System;
using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains delivery info
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Scope = "type", Justification = "To keep in line with Contoso ERP")]
    public class Delivery
    {
        /// <summary>
        /// The type of delivery
        /// </summary>
        public DeliveryType Type { get; set; }
        /// <summary>
        /// The custom date the customer prefers
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime DeliveryDate { get; set; }

        /// <summary>
        /// The custom date the customer prefers
        /// </summary>
        public DateTimeOffset DeliveryDateOffset { get; set; }
        /// <summary>
        /// For deliveries that should be delivered home to the customer
        /// </summary>
        public Address Address { get; set; }
        /// <summary>
        /// Delivery details
        /// </summary>
        public DeliveryDetails Details { get; set; }
        /// <summary>
        /// Delivery contact info
        /// </summary>
        public DeliveryContactInfo ContactInfo { get; set; }

        /// <summary>
        /// Picking retail store of the Delivery
        /// </summary>
        public string PickingRetailStoreID {get; set;}

        /// <summary>
        /// Dispatch rule id for the Delivery
        /// </summary>
        public string DispatchRuleId { get; set; }
    }
}

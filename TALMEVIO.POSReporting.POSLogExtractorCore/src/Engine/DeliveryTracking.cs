using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Delivery tracking information
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Scope = "type", Justification = "To keep in line with Contoso ERP")]
    public class DeliveryTracking
    {
        /// <summary>
        /// Package tracking number
        /// </summary>
        public string PackageTrackingNumber { get; set; }
        /// <summary>
        /// Shipment tracking number
        /// </summary>
        public string ShipmentTrackingNumber { get; set; }
        /// <summary>
        /// External shipment tracking number
        /// </summary>
        public string ExternalShipmentTrackingNumber { get; set; }
        /// <summary>
        /// Storage location no
        /// </summary>
        public string StorageLocationNumber { get; set; }
        /// <summary>
        /// Shipping progress
        /// </summary>
        public string ShippingProgress { get; set; }
        /// <summary>
        /// Shipment provider
        /// </summary>
        public string ShipmentProvider { get; set; }
    }
}

/*
 * Configuration for log shipping, with defaults of a 6-hour maximum send delay, shipping enabled
 * and a 10-minute shipment interval. The key, log type and customer id start null.
 */
using System;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public class LogShippingConfig
    {
        public TimeSpan ShipmentDelayMaximum { get; set; }
        public string UploadAuthorizationKey { get; set; }
        public string LogType { get; set; }
        public string TelemetryLogShipServerUrl { get; set; }
        public bool Enabled { get; set; }
        public string TalmevioCustomerId { get; set; }
        public TimeSpan ShipmentInterval { get; set; }

        public LogShippingConfig()
        {
            ShipmentDelayMaximum = TimeSpan.FromHours(6);
            TelemetryLogShipServerUrl = "https://telemetry.vendorcloud.example/LogShipment";
            Enabled = true;
            ShipmentInterval = TimeSpan.FromMinutes(10);
        }
    }
}

/*
 * Carries the values LogShipper reads when it queues and uploads shipments.
 */
using System;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public class LogShipperSettings
    {
        public TimeSpan ShipmentDelayMaximum { get; set; }
        public string UploadAuthorizationKey { get; set; }
        public string LogType { get; set; }
        public string TalmevioCustomerId { get; set; }
        public int MaximumPayloadSizeInMb { get; set; }

        public LogShipperSettings(TimeSpan shipmentDelayMaximum,
                                  string uploadAuthorizationKey,
                                  string logType,
                                  string talmevioCustomerId)
        {
            TalmevioCustomerId = talmevioCustomerId;
            ShipmentDelayMaximum = shipmentDelayMaximum;
            UploadAuthorizationKey = uploadAuthorizationKey;
            LogType = logType;
            // This constructor fixes the payload limit at 4000 MB; the caller cannot pass it in.
            MaximumPayloadSizeInMb = 4000;
        }

        /// <summary>
        /// Leaves every property at its default: a zero delay maximum, which makes every shipment
        /// due at once, null strings, and a payload limit of 0.
        /// </summary>
        public LogShipperSettings()
        {

        }
    }
}

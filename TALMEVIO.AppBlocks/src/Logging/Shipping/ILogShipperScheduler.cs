using System;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    /// <summary>
    /// Exposes only an event, so callers subscribe instead of polling.
    /// </summary>
    public interface ILogShipperScheduler:IDisposable
    {
        /// <summary>
        /// Triggger this method to start sending the log files to the telemetry server when a shipment is ready to go.
        /// </summary>
        event EventHandler Triggered;
    }
}

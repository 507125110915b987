/*
 * Declares queuing a file for shipment and popping collected error entries.
 */
using System;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public interface ILogShipper : IDisposable
    {
        void QueueNewShipment(string filename);
        LogEntry[] PopErrorMessages();
    }
}

/*
 * Buffers the shipper's diagnostic messages as LogEntry records in a locked list until a caller
 * takes them with PopErrorMessages. Each Log method formats one message and passes it to
 * AddLogEntry. AddLogEntry prefixes "LogShipper: ", stamps the current thread id and the time from
 * TimeProvider.Current, and appends the entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    internal class LogShipperInternalLogger
    {
        readonly List<LogEntry> _logEntries = new List<LogEntry>();
        /// <summary>
        /// Copy and clear happen under one lock, so an entry added concurrently lands either in the
        /// returned array or in the next one, never lost between them. Entries of every type are
        /// returned, not only errors.
        /// </summary>
        public LogEntry[] PopErrorMessages()
        {
            lock (_logEntries)
            { //Obtain lock on _logEntries to prevent race conditions when copying array.
                var copiedArray = _logEntries.ToArray();
                _logEntries.Clear();
                return copiedArray;
            }
        }

        public void LogshipmentAlreadyUploaded(Shipment shipment)
        {
            var message = string.Format("Shipment was already uploaded to server, upload not necessary. Shipment id: {0}", shipment.LocalUniqueId);

            AddLogEntry(message);
        }

        public void LogShipmentUploaded(Shipment shipment, TimeSpan elapsedTime)
        {
            var message = string.Format("Shipment uploaded in {0} ms. Shipment id: {1}", (int)elapsedTime.TotalMilliseconds, shipment.LocalUniqueId);

            AddLogEntry(message);
        }

        public void LogShipmentDeleted(Shipment shipment)
        {
            // A shipment that was already sent is routine cleanup and is logged as Information;
            // one deleted before sending is logged as a Warning.
            var deletedShipmentHasBeenSentToServer = shipment.Status == ShipmentStatus.Sent;
            var eventType = deletedShipmentHasBeenSentToServer
                         ? EventLogEntryType.Information 
                         : EventLogEntryType.Warning;

            var message = deletedShipmentHasBeenSentToServer
                     ? string.Format("Shipment cleaned up. Shipment id: {0}", shipment.LocalUniqueId)
                     : string.Format("Shipment has not yet been sent, but is no longer valid and was deleted. Shipment id: {0}", shipment.LocalUniqueId);

            AddLogEntry(message, eventType);
        }

        public void LogShipmentCreated(string filename, DateTime createdUtc, DateTime expiryUtc, DateTime postponeUntilUtc, string logType, string talmevioCustomerId, string shipmentLocalUniqueId,
            TimeSpan elapsedTime)
        {

            // The elapsed milliseconds is argument 7 but appears first in the text. The "u" format
            // prints the times in sortable universal form, and the int cast drops any fraction of
            // a millisecond.
            var message = string.Format(
                "Shipment created in {7} ms. Filename: {0}, CreatedTime: {1:u}, ExpiryTime: {2:u}, SendingPostponedUntil: {3:u}, LogType: {4}, TalmevioCustomerId: {5}, Shipment id: {6}",
                filename, createdUtc, expiryUtc, postponeUntilUtc, logType, talmevioCustomerId, shipmentLocalUniqueId, (int)elapsedTime.TotalMilliseconds);

            AddLogEntry(message);
        }

        public void LogShipmentAlreadyCreated(string filename, string localShipmentId)
        {
            var message = string.Format(
                "Shipment already created, ignoring request to create it again. Filename: {0}, Shipment id: {1}", filename, localShipmentId);

            AddLogEntry(message);
        }

        public void LogException(string s, Exception exception)
        {
            string message = ExceptionFormatter.FormatExceptionForLogging(s, exception, true);

            AddLogEntry(message, EventLogEntryType.Error);
        }

        void AddLogEntry(string message, EventLogEntryType type = EventLogEntryType.Information)
        {

            // The entry is built outside the lock so that only the list update is serialized.
            var logEntry = new LogEntry
            {
                Message = string.Format("LogShipper: {0}", message),
                ThreadId = Thread.CurrentThread.ManagedThreadId.ToString(),
                Time = TALMEVIO.AppBlocks.Logging.TimeProvider.Current.Now,
                Type = type
            };
            lock (_logEntries)
            {
                // Caps memory when nobody drains the buffer. Once the list holds 100,001 entries,
                // the next add clears everything first, so the list never holds more than 100,001
                // and older entries are dropped.
                if (_logEntries.Count > 100000)
                {
                    _logEntries.Clear();
                }

                _logEntries.Add(logEntry);
            }
        }
    }
}

/*
 * Queues log files as shipments and, on each scheduler tick, uploads the due ones to a telemetry
 * server. QueueNewShipment records a shipment through the repository with a random send delay. The
 * scheduler's Triggered event runs a pass that deletes shipments the repository no longer deems
 * valid, then sends valid unsent ones whose delay has passed. Failures in either path are caught
 * and kept in an internal buffer, which callers drain with PopErrorMessages.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public class LogShipper : ILogShipper, IDisposable
    {
        private readonly LogShipperSettings _settings;
        private readonly ITelemetryServer _telemetryServer;
        private readonly IShipmentRepository _shipmentManager;
        private readonly ILogShipperScheduler _scheduler;
        private readonly Random _random = new Random();
        private readonly LogShipperInternalLogger _logger = new LogShipperInternalLogger();

        public LogShipper(LogShipperSettings settings,
                          ITelemetryServer telemetryServer,
                          IShipmentRepository shipmentManager,
                          ILogShipperScheduler scheduler)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            if (telemetryServer == null) throw new ArgumentNullException("telemetryServer");
            if (shipmentManager == null) throw new ArgumentNullException("shipmentManager");
            if (scheduler == null) throw new ArgumentNullException("scheduler");

            _settings = settings;
            _telemetryServer = telemetryServer;
            _shipmentManager = shipmentManager;
            _scheduler = scheduler;
            // Subscribing here means shipping passes start as soon as the scheduler fires, with no
            // separate start call.
            _scheduler.Triggered += Scheduler_Triggered;
        }

        /// <summary>
        /// Catching here keeps an exception from escaping the timer callback. The rest of that pass
        /// is skipped, and the next tick starts a fresh pass.
        /// </summary>
        private void Scheduler_Triggered(object sender, EventArgs e)
        {
            try
            {
                ShipUnshippedFiles();
            }
            catch (Exception ex)
            {
                _logger.LogException("Error shipping file to telemetry server.", ex);
            }
        }

        private void ShipUnshippedFiles()
        {
            var allShipments = _shipmentManager.GetAll();
            var shipmentsWhichAreNotValid = allShipments.Where(s => !_shipmentManager.IsValid(s));
            var shipmentsWhichAreValid = allShipments.Where(s => _shipmentManager.IsValid(s));

            // Shipments the repository rejects are deleted before any upload is tried, so none of
            // them is uploaded in this pass.
            foreach (var invalidShipment in shipmentsWhichAreNotValid)
            {
                _shipmentManager.Delete(invalidShipment);
                _logger.LogShipmentDeleted(invalidShipment);
            }

            foreach (var v in shipmentsWhichAreValid)
            {
                // Only unsent shipments whose random postponement has passed are sent.
                if (v.Status == ShipmentStatus.Unsent &&
                    v.PostponeUntilUtc < DateTime.UtcNow)
                {
                    // Asking the server first avoids uploading the same GlobalUniqueId twice, for
                    // example after a pass that uploaded the files but threw before saving the
                    // Sent status.
                    if (!_telemetryServer.ExistsOnServer(_settings.UploadAuthorizationKey, v.GlobalUniqueId))
                    {
                        var elapsedTime = Stopwatch.StartNew();
                        _telemetryServer.UploadShipment(_settings.UploadAuthorizationKey, v.GlobalUniqueId,
                            new[] { v.LogFile.Path, v.SystemInfoFile, v.ManifestFile });
                        _logger.LogShipmentUploaded(v, elapsedTime.Elapsed);
                    }
                    else
                    {
                        _logger.LogshipmentAlreadyUploaded(v);
                    }
                    // The shipment is marked Sent whether it was uploaded now or was already on
                    // the server. It is then saved so later passes skip it.
                    v.Status = ShipmentStatus.Sent;
                    _shipmentManager.Save(v);
                }
            }
        }

        public void QueueNewShipment(string filename)
        {
            try
            {
                var createdUtc = DateTime.UtcNow;
                var expiryUtc = DateTime.UtcNow.AddDays(7);
                // Picks a whole-minute delay from zero up to one below the maximum. A 6-hour
                // maximum gives 0 to 359 minutes, and a maximum under one minute gives 0, so the
                // shipment is due at once.
                var postponeUntilUtc = DateTime.UtcNow.AddMinutes(_random.Next(0, (int) _settings.ShipmentDelayMaximum.TotalMinutes));
                var logType = _settings.LogType;
                var elapsedTime = Stopwatch.StartNew();

                string localShipmentId;
                // Returns false when a shipment for this file already exists; the localShipmentId
                // it sets is logged in both cases.
                if (_shipmentManager.CreateIfNotExists(filename, createdUtc, expiryUtc, postponeUntilUtc, logType, _settings.TalmevioCustomerId,
                    _settings.MaximumPayloadSizeInMb, out localShipmentId))
                {
                    _logger.LogShipmentCreated(filename, createdUtc, expiryUtc, postponeUntilUtc, logType, _settings.TalmevioCustomerId, localShipmentId, elapsedTime.Elapsed);
                }
                else
                {
                    _logger.LogShipmentAlreadyCreated(filename, localShipmentId);
                }
              
            }
            catch (Exception ex)
            {
                _logger.LogException("QueueNewShipment failed", ex);
            }
        }

        public LogEntry[] PopErrorMessages()
        {
            return _logger.PopErrorMessages();
        }

        public void Dispose()
        {
            _scheduler.Dispose();
        }
    }
}

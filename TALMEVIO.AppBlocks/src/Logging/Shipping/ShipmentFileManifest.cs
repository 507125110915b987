using System;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    /// <summary>
    /// The record that travels with each sent file so the service can trace it back to its source.
    /// Every value is copied from a Shipment, flattened, with no reference back to it.
    /// </summary>
    public class ShipmentFileManifest
    {
        /// <summary>
        /// Throws NullReferenceException if shipment is null. Domain, SystemInfoFile,
        /// UniqueMachineId, ManifestFile and the runtime timing fields are not copied.
        /// </summary>
        public ShipmentFileManifest(Shipment shipment)
        {
            UniqueId = shipment.UniqueId;
            LogType = shipment.LogType;
            CommandLine = shipment.CommandLine;
            CurrentDirectory = shipment.CurrentDirectory;
            TalmevioCustomerId = shipment.TalmevioCustomerId;
            CreatedUtc = shipment.CreatedUtc;

            // we assume that always the logfile is of the specified type because
            // we are an expert on this LogType(s).
            OriginalLogFilename = shipment.LogFile == null ? null : shipment.LogFile.OriginalFilename;
            FullOriginalLogFilename = shipment.LogFile == null ? null : shipment.LogFile.FullOriginalFilename;

            LocalUniqueId = shipment.LocalUniqueId;
            GlobalUniqueId = shipment.GlobalUniqueId;
            FullBaseLogFilename = shipment.FullBaseLogFilename;
            LogShipperVersion = shipment.LogShipperVersion;
            TimeZone = shipment.TimeZone;
            ApplicationVersion = shipment.ApplicationVersion;
        }

        /// <summary>
        /// Needed to build an empty manifest and fill it property by property, for example when
        /// reading one back from a file.
        /// </summary>
        public ShipmentFileManifest()
        {

        }

        public string UniqueId { get; set; }
        public string LogType { get; set; }

        // Not just the parameters, but could include the exe name as well
        public string CommandLine { get; set; }

        public string CurrentDirectory { get; set; }
        public string TalmevioCustomerId { get; set; }

        public DateTime CreatedUtc { get; set; }

        public string OriginalLogFilename { get; set; }
        public string FullOriginalLogFilename { get; set; }

        // LocalUniqueId is a combination of machine and a timestamp that right out of the 
        // debugger is passed on the command line, so it can be traced.  The same timestamp
        // (ticks) is also the end of the log file name.  The TalmevioCustomerId and machinename
        // are expected to be part of the logfilename without having to be part of the id.
        // This is useful in error traceability.
        public string LocalUniqueId { get; set; }

        // GlobalUniqueId is a combination of TalmevioCustomerId, machine, and a timestamp (ticks),
        // so that it is unique across all customers but can also be traced back to the local
        // machine.
        public string GlobalUniqueId { get; set; }

        // Part of the local log file path.  Generally this will be only <date>.log as part
        // of the file path, but could include subfolders as well.
        public string FullBaseLogFilename { get; set; }

        public string LogShipperVersion { get; set; }
        public string TimeZone { get; set; }
        public string ApplicationVersion { get; set; }
    }
}

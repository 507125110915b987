using System;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    /// <summary>
    /// One queued log file on its way to the central service. Only some properties go into the
    /// .shipment file; the ones marked runtime-only are held in memory while the shipment is
    /// processed.
    /// </summary>
    public class Shipment
    {
        public string Domain { get; set; }
        /// <summary>
        /// May be null; the manifest then carries null original filenames rather than failing.
        /// </summary>
        public ShipmentLogFile LogFile { get; set; }
        public string SystemInfoFile { get; set; }

        // Not part of the .shipment file, for runtime use only
        public string UniqueId { get; set; }

        // Not part of the .shipment file, for runtime use only
        public ShipmentStatus Status { get; set; }

        // Not part of the .shipment file, for runtime use only
        public DateTime PostponeUntilUtc { get; set; }
        /// <summary>
        /// Unlike the neighbouring timing fields, this one is not marked runtime-only, and it is
        /// copied into the manifest.
        /// </summary>
        public DateTime CreatedUtc { get; set; }

        // Not part of the .shipment file, for runtime use only
        public DateTime ExpiryUtc { get; set; }

        /// <summary>
        /// Not copied into the manifest; the manifest traces the machine through LocalUniqueId and
        /// GlobalUniqueId instead.
        /// </summary>
        public string UniqueMachineId { get; set; }
        public string LogType { get; set; }
        public string ManifestFile { get; set; }

        // Not just the parameters, but could include the exe name as well
        public string CommandLine { get; set; }

        public string CurrentDirectory { get; set; }
        public string TalmevioCustomerId { get; set; }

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

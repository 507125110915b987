using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains info about EOBD process.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Scope = "type", Justification = "To keep in line with Contoso ERP")]
    public class EndOfBusinessDayInfo
    {
        /// <summary>
        /// Creates the workstation list empty so that workstations can be added without a null
        /// check.
        /// </summary>
        public EndOfBusinessDayInfo()
        {
            // Starts with no workstations. An empty list means none have been recorded yet.
            WorkstationsList = new List<string>();
        }
        /// <summary>
        /// eobddate
        /// </summary>
        public DateTime EobdDate { get; set; }

        /// <summary>
        /// List of workstations
        /// </summary>
        public List<string> WorkstationsList { get; set; }

        /// <summary>
        /// Grand total
        /// </summary>
        public decimal GrandTotal { get; set; }

        /// <summary>
        /// Grand total negative
        /// </summary>
        public decimal GrandTotalNegative { get; set; }
        /// <summary>
        /// Eobd sequence number
        /// </summary>
        public decimal EndOfBusinessDaySequence { get; set; }
    }
}

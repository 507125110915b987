using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Transaction class for conttrol type poslog statements.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Scope = "type", Justification = "To keep in line with Contoso ERP")]
    public class ControlTransactionInfo
    {
        /// <summary>
        /// Creates the startup message list empty so that readers can iterate over it without a
        /// null check.
        /// </summary>
        public ControlTransactionInfo()
        {
            WorkstationStartupMessages = new List<WorkstationStartupMessage>();
        }

        /// <summary>
        /// Type of Control poslog statement
        /// </summary>
        public ControlType ControlType { get; set; }
        /// <summary>
        /// Date on which action took place.
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Date on which action took place.
        /// </summary>
        public DateTimeOffset DateTimeOffset { get; set; }
        
        /// <summary>
        /// Text to print.
        /// </summary>
        public string TerminalInfo_PrintText { get; set; }

        /// <summary>
        /// Price Change EAN
        /// </summary>
        public string PriceChangeEAN { get; set; }
        /// <summary>
        /// Price Change infos.
        /// </summary>
        public PriceChange PriceChange { get; set; }

        /// <summary>
        /// Where Type is customized, Details property will be used to hold the type of the control log.
        /// </summary>
        public string ControlTypeDetails { get; set; }

        /// <summary>
        /// Amount tendered on control transaction
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Control info for workstation start up
        /// </summary>
        public List<WorkstationStartupMessage> WorkstationStartupMessages { get; set; }

        /// <summary>
        /// Gross positive amount
        /// </summary>
        public decimal GrossPositiveAmount { get; set; }
        /// <summary>
        /// Gross negative amount
        /// </summary>
        public decimal GrossNegativeAmount { get; set; }
        /// <summary>
        /// Shift id
        /// </summary>
        public string ShiftId { get; set; }
    }
}

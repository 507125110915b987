using System;
using System.Collections.Generic;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Base for line-level entries such as tenders and payments on account; each line carries its
    /// own sequence, time, currency, void state and direction, separate from the transaction.
    /// </summary>
    public class LineInfo
    {
        /// <summary>
        /// Position of the line in the entire transaction
        /// </summary>
        public int SequenceNumber { get; set; }

        /// <summary>
        /// The start date and time of the line in the format of DateTime
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime BeginDateTime { get; set; }

        /// <summary>
        /// The start date and time of the line in the format of DateTimeOffset (with the same value as BeginDateTime)
        /// </summary>
        public DateTimeOffset BeginDateTimeOffset { get; set; }

        /// <summary>
        /// Currency used on line level (i.e. in a tender)
        /// </summary>
        public string CurrencyCode { get; set; }

        /// <summary>
        /// True if a line has been voided. False if not.
        /// </summary>
        public bool VoidFlag { get; set; }

        /// <summary>
        /// Specifies line direction (sales or return, i.e. platus or minus from the Transaction NetAmount totals)
        /// </summary>
        public Direction Direction { get; set; }

        /// <summary>
        /// The original line the current line relates to
        /// </summary>
        public string OriginalScanCode { get; set; }

        /// <summary>
        /// Wether something is going to be stored in a news customer order or the customer order should be edited
        /// </summary>
        public string CustomerOrderAction { get; set; }

        /// <summary>
        /// Free text structured note for that Line
        /// </summary>
        public string LineNote { get; set; }

        /// <summary>
        /// List of StructuredNoteLineItem for a line
        /// </summary>
        public List<StructuredNoteLineItem> StructuredNoteLineItems { get; set; }

        /// <summary>
        /// Line level reference to another Line, Original or "parent" line
        /// </summary>
        public LineItemReference LineItemReference { get; set; }

        /// <summary>
        /// POS configurable string that can by used for different purposes
        /// </summary>
        public string ShoppingChannel { get; set; }
    }
}

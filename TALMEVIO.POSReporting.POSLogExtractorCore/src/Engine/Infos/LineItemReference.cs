/*
 * References a line item by reference type, store, workstation, sequence number, line sequence
 * number and customer order number and line; the two numeric line fields are nullable.
 */
using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos
{
    public class LineItemReference
    {
        public LineItemReferenceType Type { get; set; }
        public string RetailStoreID { get; set; }
        public string WorkStationID { get; set; }
        public string SequenceNumber { get; set; }
        public int? LineItemSequenceNumber { get; set; }
        public string CustomerOrderNumber { get; set; }
        public int? CustomerOrderLine { get; set; }
    }
}

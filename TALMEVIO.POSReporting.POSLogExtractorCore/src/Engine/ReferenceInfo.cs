namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Reference to another transaction (e.g. original transaction, credit note transaction)
    /// </summary>
    public class ReferenceInfo
    {
        /// <summary>
        /// The type of reference
        /// </summary>
        public ReferenceType ReferenceType { get; set; }

        public string RetailStoreID { get; set; }

        public string WorkStationID { get; set; }

        public string Number { get; set; }

        public string NumberRangeEnd { get; set; }

        /// <summary>
        /// Joins store, workstation and number with dashes, e.g. store 12, workstation 3, number
        /// 456 gives "12-3-456"; a null part becomes empty, giving "12--456". NumberRangeEnd and
        /// ReferenceType are left out.
        /// </summary>
        public override string ToString()
        {
            return RetailStoreID + "-" + WorkStationID + "-" + Number;
        }
    }
}

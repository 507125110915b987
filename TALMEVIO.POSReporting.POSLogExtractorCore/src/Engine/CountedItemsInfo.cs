namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Counted items info.
    /// Used when EOD process is completoed.
    /// </summary>
    public class CountedItemsInfo
    {
        /// <summary>
        /// Scanned items.
        /// </summary>
        public int ScannedItems { get; set; }
        /// <summary>
        /// >Number of items where price was overriden.
        /// </summary>
        public int OverridenPriceItems { get; set; }
    }
}

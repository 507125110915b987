/*
 * Records one price check by EAN, with its check date kept as unparsed text.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class PriceCheckRequestsInfo
    {
        public string CheckDate { get; set; }

        public string EAN { get; set; }

        public int SequenceNumber { get; set; }

        public bool VoidFlag { get; set; }
    }
}

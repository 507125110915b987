/*
 * Holds two mix reference strings and the decimal amount of one benefit.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class MixMatchBenefit
    {
        public string MixReference { get; set; }

        public string MixReference2 { get; set; }

        public decimal Amount { get; set; }
    }
}

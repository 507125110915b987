/*
 * Carries two text identifiers for a fuel article: a fueling point and a nozzle.
 */
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos
{
    public class ArticleFuelInfo
    {
        public string FuelingPointID { get; set; } // = 5

        public string NozzleID { get; set; } // = CST-A-UG95
    }
}

/*
 * Groups one survey's response fields under an id and name; SurveyFields stays null until it is
 * assigned.
 */
using System.Collections.Generic;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class SurveyInfo
    {
        public string SurveyId { get; set; }

        public string Name { get; set; }

        public List<SurveyResponseField> SurveyFields { get; set; }
    }
}

/*
 * Holds one subject-value survey answer, flagged when it is the receipt's first survey.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class SurveyResponseField
    {
        public string Subject { get; set; }

        public string Value { get; set; }

        public bool IsFirstSurveyInReceipt { get; set; }
    }
}

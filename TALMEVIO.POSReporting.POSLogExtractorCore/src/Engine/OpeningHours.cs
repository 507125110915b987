/*
 * Holds one free-text opening hours value with no parsing or validation.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class OpeningHours
    {
        public string OpeningHoursText { get; set; }
    }
}

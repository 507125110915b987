/*
 * Pairs a device text with a startup message text.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos
{
    public class WorkstationStartupMessage
    {
        public string Device { get; set; }
        public string Message { get; set; }
    }
}

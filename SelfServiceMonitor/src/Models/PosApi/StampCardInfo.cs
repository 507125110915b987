/*
 * Stamp progress: Summary is text like "3/10" and is empty when nothing is required.
 * AllStampsCollected needs an exact match, so 11 of 10 is false.
 */
namespace SelfServiceMonitor.Models.PosApi
{
    public class StampCardInfo
    {
        public int StampsCount { get; set; }
        public int StampsRequired { get; set; }
        public string Summary => ToString();
        public bool AllStampsCollected => StampsRequired > 0 && StampsCount == StampsRequired;

        public override string ToString()
        {
            if (StampsRequired == 0)
            {
                return string.Empty;
            }

            return $"{StampsCount}/{StampsRequired}";
        }
    }
}

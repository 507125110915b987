/*
 * Holds a file name and a host name as plain settable properties.
 */
namespace TALMEVIO.AppBlocks.Logging
{
    public class LogFileSettings
    {
        public string FileName { get; set; }
        public string Hostname { get; set; }
    }
}

/*
 * Describes a shipment's log file by path and original names; ShipmentFileManifest copies only the
 * two name fields, not Path.
 */
namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public class ShipmentLogFile
    {
        public string Path { get; set; }
        public string OriginalFilename { get; set; }
        public string FullOriginalFilename { get; set; }
        public bool FileIsBlankBecauseItIsTooLarge { get; set; }
    }
}

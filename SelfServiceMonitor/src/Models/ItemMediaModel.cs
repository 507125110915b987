/*
 * A plain holder for a media URI and a flag telling whether it is an image.
 */
namespace SelfServiceMonitor.Models
{
    public class ItemMediaModel
    {
        public bool IsImage { get; set; }
        public string Uri { get; set; }
    }
}

/*
 * Selects a full-size image or a thumbnail.
 */
namespace SelfServiceMonitor.Models
{
    public enum ImageType
    {
        Full,
        Thumbnail,
    }
}

/*
 * Three ways a live cart can be shown: image, expanded or compressed.
 */
namespace SelfServiceMonitor.Models
{
    public enum CartLiveViewType
    {
        Image,
        Expanded,
        Compressed
    }
}

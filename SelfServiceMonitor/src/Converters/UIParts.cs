/*
 * Enumerates five UI parts, such as the outer frame and marker.
 */
namespace SelfServiceMonitor.Converters
{
    public enum UIParts
    {
        OuterFrame,
        Marker,
        Label,
        LabelLight,
        StrikethroughText
    }
}

/*
 * Names five visual parts of a displayed item, from outer frame to strikethrough text.
 */
namespace SelfServiceMonitor.Models.Enums;

public enum UIParts
{
    OuterFrame,
    Marker,
    Label,
    LabelLight,
    StrikethroughText
}

/*
 * Number of columns, one to three, for a horizontal layout.
 */
namespace SelfServiceMonitor.Models
{
    public enum HorizontalViewType
    {
        OneColumn,
        TwoColumns,
        ThreeColumns
    }
}

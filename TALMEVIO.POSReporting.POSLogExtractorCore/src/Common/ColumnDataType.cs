/*
 * Three kinds of column value, String, Number and DateTime, numbered 0 to 2.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Common
{
    public enum ColumnDataType
    {
        String,
        Number,
        DateTime

    }
}

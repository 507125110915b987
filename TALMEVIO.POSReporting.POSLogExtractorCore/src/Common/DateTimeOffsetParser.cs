/*
 * Converts timestamp strings to DateTimeOffset, and returns DateTimeOffset.MinValue directly for
 * the year-one midnight timestamp instead of parsing it.
 */
using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Common
{
    public class DateTimeOffsetParser
    {
        public static DateTimeOffset Parse(string dateString)
        {
            // This is a prefix test on the trimmed text, so any offset after the time is ignored.
            // With a positive offset, that instant in UTC would fall before MinValue and make
            // DateTimeOffset.Parse throw. A null input fails at Trim.
            if (dateString.Trim().StartsWith("0001-01-01T00:00:00"))
            {
                return DateTimeOffset.MinValue;
            }

            // A string with no offset gets the local offset. The current culture applies.
            return DateTimeOffset.Parse(dateString);
        }
    }
}

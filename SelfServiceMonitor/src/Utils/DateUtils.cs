/*
 * Parses strings into dates. Plain dates get a midnight time appended, and social numbers use
 * their first six characters as yyMMdd. Both use the current culture.
 */
using System;
using System.Globalization;

namespace SelfServiceMonitor.Utils
{
    public class DateUtils
    {
        public static bool TryParseStringToDate(string input, out DateTime date)
        {
            // Appending a midnight time lets a date-only input parse as that day at 00:00.
            var result = DateTime.TryParse(input + " 00:00:00", CultureInfo.CurrentCulture, DateTimeStyles.None, out date);

            return result;
        }
        
        internal static bool TryParseSocialToDate(string socialNumber, out DateTime inputAsDate)
        {
            // Only the first six characters are read. Input shorter than six characters makes
            // Substring throw.
            var res =  DateTime.TryParseExact(socialNumber.Substring(0, 6), "yyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out inputAsDate);
            return res;
        }
    }
}

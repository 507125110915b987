/*
 * Holds one NumberFormatInfo that all callers share through the static CustomFormat. Each
 * construction of a NumberFormatter sets that instance's currency decimal separator to a period.
 */
using System.Globalization;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Common
{
    public class NumberFormatter
    {
        static NumberFormatInfo _customFormat = new NumberFormatInfo();
        public static NumberFormatInfo CustomFormat
        {
            get { return _customFormat; }
        }

        public NumberFormatter()
        {
            // This writes to the static instance, so the setting is process-wide and is reapplied
            // on every construction.
            _customFormat.CurrencyDecimalSeparator = ".";
        }
    }
}

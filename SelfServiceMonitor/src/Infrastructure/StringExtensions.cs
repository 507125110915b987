/*
 * Parses text like "1 234,50 kr" into a decimal by keeping only digits, '.' and ',', which gives
 * "1234,50", before Convert.ToDecimal runs.
 */
using System;
using System.Linq;

namespace SelfServiceMonitor.Infrastructure
{
    public static class StringExtensions
    {
        public static decimal ToDecimal(this string value)
        {
            var filteredValue = new string(value.Where(c => c == '.' || c == ',' || char.IsDigit(c)).ToArray());
            return Convert.ToDecimal(filteredValue);
        }
    }
}

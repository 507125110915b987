/*
 * Maps a currency string to CurrencyCode and picks the symbol shown beside amounts.
 */
using System;
using SurveillanceService.Contract.Common;

namespace SelfServiceMonitor.Infrastructure
{
    public static class CurrencyCodeMapper
    {
        public static CurrencyCode? Map(string currencyCode)
        {
            // Matching ignores case, so "NOK" and "nok" both map; a null or unknown code gives
            // null, and the symbol for null is ",-".
            return currencyCode?.ToLowerInvariant() switch
            {
                "nok" => CurrencyCode.NOK,
                "sek" => CurrencyCode.SEK,
                _ => null
            };
        }

        public static string GetCurrencySymbol(CurrencyCode? currencyCode)
        {
            return currencyCode is CurrencyCode.NOK or CurrencyCode.SEK ? "kr" : ",-";
        }
    }
}

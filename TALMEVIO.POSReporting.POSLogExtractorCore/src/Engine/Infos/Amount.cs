/*
 * Holds one amount entry as nullable values: a type label, the amount, its currency code and
 * update time, the original face amount, an exchange rate and a service charge.
 */
using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos
{
    public class Amount
    {
        public string Type { get; set; }

        public decimal? AmountValue { get; set; }

        public string CurrencyCode { get; set; }

        public DateTimeOffset? CurrencyUpdateDate{ get; set; }

        public decimal? OriginalFaceAmount { get; set; }

        public decimal? ExchangeRate { get; set; }

        public decimal? ServiceCharge { get; set; }

    }
}

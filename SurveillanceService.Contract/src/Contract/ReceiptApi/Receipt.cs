/*
 * A receipt from the receipt API: ids, loyalty ids, begin and end times, store, time zone,
 * currency, flags, subtotal discount and item lines.
 */
using SurveillanceService.Contract.Common;
using System;

namespace SurveillanceService.Contract.ReceiptApi
{
    public class Receipt
    {
        /// <summary>
        /// With no naming policy, System.Text.Json writes these lower-case members as "id" and
        /// "cid".
        /// </summary>
        public string id { get; set; }
        public ReceiptIdentificator cid { get; set; }
        public decimal TotalAmount { get; set; }
        public string? LoyaltyId { get; set; }
        public string? ExternalLoyaltyId { get; set; }
        public DateTimeOffset EndDateTimeUtc { get; set; }
        public DateTimeOffset BeginDateTimeUtc { get; set; }
        public string StoreName { get; set; }
        public string TimeZone { get; set; }
        public ReceiptFlags Flags { get; set; }
        public string Currency { get; set; }
        public string GLN { get; set; }
        public decimal SubtotalDiscount { get; set; }

        /// <summary>
        /// Items starts as the shared empty array, so it is not null unless a caller assigns null.
        /// </summary>
        public ReceiptItem[] Items { get; set; } = Array.Empty<ReceiptItem>();
    }
}

/*
 * Carries a gift receipt number and two independent expiry properties, the obsolete ValidTo and
 * ValidToOffset, which also keeps the UTC offset; setting one leaves the other unchanged.
 */
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos
{
    public class GiftReceiptInfo 
    {
        public string Number { get; set; }


        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime ValidTo { get; set; }
        public DateTimeOffset ValidToOffset { get; set; }
    }
}

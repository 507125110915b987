/*
 * Describes one payment authorization; its date, tender type and void flag are nullable, so an
 * unset value stays null instead of taking a default.
 */
using System;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class PaymentAuthorizationInfo
    {
        public string AuthorizationReference { get; set; }

        public DateTimeOffset? AuthorizationDatetime { get; set; }

        public TenderType? TenderType { get; set; }
        
        public bool? VoidFlag { get; set; }
        
        public Amount Amount { get; set; }
        public string PaymentMediaIdentifier { get; set; }
    }
}

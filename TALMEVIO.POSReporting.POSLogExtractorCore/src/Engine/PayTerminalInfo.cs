/*
 * Carries the payment terminal data for a tender line: card, provider, merchant and invoice
 * identifiers, receipt and display texts, a response code, a timestamp and a batch number. Every
 * property is a plain auto-property with no validation.
 */
using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class PayTerminalInfo
    {
        public string PaymentCardID { get; set; }

        public string PrintText { get; set; }

        public string PrintText2 { get; set; }

        public string DisplayText { get; set; }

        public string UniqueCardHolderId { get; set; }

        public string CardIssuer { get; set; }

        public string PaymentProviderTransactionId { get; set; }

        public string Type { get; set; }

        public string MerchantId { get; set; }

        public string InvoiceId { get; set; }

        public string JournalText { get; set; }

        public string CardPan { get; set; }

        /// <summary>
        /// This is a plain DateTime with no offset, unlike the offset-based times that LineInfo
        /// keeps.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        public string CardIssuerName { get; set; }

        public string ResponseCode { get; set; }
        public long TerminalBatch { get; set; }
    }
}

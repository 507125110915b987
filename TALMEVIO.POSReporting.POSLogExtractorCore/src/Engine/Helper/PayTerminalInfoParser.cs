/*
 * Extension method that copies payment-terminal attributes from an element onto a PayTerminalInfo.
 * Every field comes from an unqualified attribute, and the ns argument is never consulted. Klarna
 * types get MerchantId and InvoiceId by splitting a colon-separated attribute.
 */
using System;
using System.Xml.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper
{
    public static class PayTerminalInfoParser
    {
        public static void Parse(this PayTerminalInfo payTerminalInfo, XElement element, XNamespace ns)
        {
            // A missing attribute gives null, so these assignments overwrite earlier values with
            // null. PaymentCardID and CardIssuer both take the CardIssuer attribute.
            payTerminalInfo.PaymentCardID = element.SafeExtractValueFromAttribute("CardIssuer");
            payTerminalInfo.PrintText = element.SafeExtractValueFromAttribute("PrintText");
            payTerminalInfo.PrintText2 = element.SafeExtractValueFromAttribute("PrintText2");
            payTerminalInfo.JournalText = element.SafeExtractValueFromAttribute("JournalText");
            payTerminalInfo.DisplayText = element.SafeExtractValueFromAttribute("DisplayText");
            var uniqueCardHolderId = element.SafeExtractValueFromAttribute("UniqueCardHolderID");
            // A missing attribute gives null, which is not String.Empty, so null is still
            // assigned. Only an attribute present with empty text keeps the existing value.
            if (uniqueCardHolderId != String.Empty)
                payTerminalInfo.UniqueCardHolderId = uniqueCardHolderId;
            payTerminalInfo.CardIssuer = element.SafeExtractValueFromAttribute("CardIssuer");
            payTerminalInfo.PaymentProviderTransactionId = element.SafeExtractValueFromAttribute("PaymentProviderTransactionId");
            payTerminalInfo.Type = element.SafeExtractValueFromAttribute("Type");
            payTerminalInfo.CardPan = element.SafeExtractValueFromAttribute("CardPan"); 
            var timestampAsString = element.SafeExtractValueFromAttribute("TimeStamp"); 
            // DateTime.Parse runs only on non-empty text. Malformed text still throws.
            if (!String.IsNullOrEmpty(timestampAsString))
            {
                payTerminalInfo.TimeStamp = DateTime.Parse(timestampAsString);
            } 
            payTerminalInfo.CardIssuerName = element.SafeExtractValueFromAttribute("CardIssuerName"); 
            payTerminalInfo.ResponseCode = element.SafeExtractValueFromAttribute("ResponseCode"); 
            var terminalBatchValueAsString = element.SafeExtractValueFromAttribute("TerminalBatch"); 
            // long.Parse throws on non-numeric text. A missing or empty attribute leaves
            // TerminalBatch unchanged.
            if (!String.IsNullOrEmpty(terminalBatchValueAsString))
            {
                payTerminalInfo.TerminalBatch = long.Parse(terminalBatchValueAsString);
            }

            // Type is compared exactly and case-sensitively against the attribute value just read.
            if (payTerminalInfo.Type == "KlarnaCheckout")
            {
                var printText2Value = element.SafeExtractValueFromAttribute("PrintText2");
                if (!string.IsNullOrEmpty(printText2Value))
                {
                    var split = printText2Value.Split(':');
                    // Fields are split on ':' and counted from zero. Example: "a:b:M:c:I" has five
                    // parts and gives MerchantId "M" and InvoiceId "I". A six-part value takes the
                    // invoice from the sixth part. Any other count leaves both unchanged.
                    if (split.Length == 5)
                    {
                        payTerminalInfo.MerchantId = split[2];
                        payTerminalInfo.InvoiceId = split[4];
                    }
                    else if (split.Length == 6)
                    {
                        payTerminalInfo.MerchantId = split[2];
                        payTerminalInfo.InvoiceId = split[5];
                    }
                }
            }
            else if (payTerminalInfo.Type == "Klarna")
            { 
                var printText2Value = element.SafeExtractValueFromAttribute("PosTransactionReference");
                if (!string.IsNullOrEmpty(printText2Value))
                {
                    var split = printText2Value.Split(':');
                    // Example: "x:M:I:y" gives MerchantId "M" and InvoiceId "I". Parts after the
                    // third are ignored, and fewer than three parts leave both fields unchanged.
                    if (split.Length >= 3)
                    {
                        payTerminalInfo.MerchantId = split[1];
                        payTerminalInfo.InvoiceId = split[2];
                    } 
                }
            }
        }
    }
}

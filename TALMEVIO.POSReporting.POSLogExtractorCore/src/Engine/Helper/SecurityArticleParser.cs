/*
 * Extension method that fills a SecurityArticle from a Security_Article element. Any other element
 * is rejected first. The reference, face amount, recipient and pay-terminal info are built only
 * when their child elements exist, with lookups qualified by ns. The scalar fields are then read
 * through XElementExtensions with fallback values. Those helpers use the element's default
 * namespace, so both kinds of lookup find the same children only when ns is that default
 * namespace.
 */
using System;
using System.Xml.Linq;
using Extensions = TALMEVIO.POSReporting.POSLogExtractorCore.Common.Extensions;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper
{
    internal static class SecurityArticleParser
    {
        public static void ParseSecurityArticle(this SecurityArticle securityArticle, XElement securityArticleElement, XNamespace ns)
        {
            // The check uses the local name only, so the element's namespace is not tested.
            if (securityArticleElement.Name.LocalName != "Security_Article")
            {
                throw new InvalidOperationException("SecurityTenderParser can be used only on 'Security_Tender' element.");
            }

            var referenceElement = securityArticleElement.Element(ns + "SecurityID_Security_Article");

            // Reference stays unchanged when the SecurityID child is absent. ReferenceInfoParser
            // fills the new instance.
            if (referenceElement != null)
            {
                securityArticle.Reference = new ReferenceInfo();
                securityArticle.Reference.ParseReferenceInfo(referenceElement, ns);
            }

            // Once FaceAmount_Security_Article exists, its OriginalFaceAmount and CurrencyCode
            // children are required. A missing one throws at Value.
            if (securityArticleElement.Element(ns + "FaceAmount_Security_Article") != null)
            {
                var amount = Extensions.ToDecimal(Extensions.TrimDecimals(securityArticleElement.Element(ns + "FaceAmount_Security_Article").Element(ns + "OriginalFaceAmount").Value));
                var currencyCode = securityArticleElement.Element(ns + "FaceAmount_Security_Article").Element(ns + "CurrencyCode").Value;
                securityArticle.FaceAmount = new Money(currencyCode, amount);
            }

            // RecipientId needs a Type attribute, which is converted through Extensions.ToEnum to
            // GiftCardRecipientIdType. The element text becomes the id.
            var receiptientIdElement = securityArticleElement.Element(ns + "RecipientId");
            if (receiptientIdElement != null)
            {
                securityArticle.Receipient = new Receipient
                {
                    GiftCardRecipientIdType = Extensions.ToEnum<GiftCardRecipientIdType>(receiptientIdElement.Attribute("Type").Value),
                    ReceiptientId = receiptientIdElement.Value
                };
            }

            // The pay-terminal child is parsed by PayTerminalInfoParser on a fresh
            // PayTerminalInfo.
            var giftCardPayTerminalInfoElement = securityArticleElement.Element(ns + "PayTerminalInfo_SecurityArticle");
            if (giftCardPayTerminalInfoElement != null)
            {
                securityArticle.PayTerminalInfo = new PayTerminalInfo();
                securityArticle.PayTerminalInfo.Parse(giftCardPayTerminalInfoElement, ns);
            }


            // default(DateTime) and 0 are passed as the fallbacks for missing ValidFrom, ValidTo
            // and TypeID values.
            securityArticle.ValidFrom = Extensions.ToDateTimeWithDefault(securityArticleElement.SafeExtractValueFromElement("ValidFrom"), default(DateTime));
            securityArticle.ValidTo = Extensions.ToDateTimeWithDefault(securityArticleElement.SafeExtractValueFromElement("ValidTo"), default(DateTime));
            securityArticle.TypeId = Extensions.ToIntWithDefault(securityArticleElement.SafeExtractValueFromElement("TypeID"), 0);
            // The ?? turns a missing TransactionId, and a missing SecurityCode below, into an
            // empty string, never null.
            securityArticle.TransactionId = securityArticleElement.SafeExtractValueFromElement("TransactionId") ?? string.Empty;
            // Unlike Validated, SecurityType is converted through Extensions.ToEnum with no
            // default argument.
            securityArticle.SecurityType = Extensions.ToEnum<SecurityType>(securityArticleElement.SafeExtractValueFromAttribute("Type"));
            securityArticle.IsCommited = Extensions.ToBoolWithDefault(securityArticleElement.SafeExtractValueFromAttribute("IsCommited"), false);
            securityArticle.Validated = Extensions.ToEnumWithDefault(securityArticleElement.SafeExtractValueFromAttribute("Validated"), ValidationMode.None);
            securityArticle.SecurityCode = securityArticleElement.SafeExtractValueFromAttribute("SecurityCode") ?? string.Empty;
        }
    }
}

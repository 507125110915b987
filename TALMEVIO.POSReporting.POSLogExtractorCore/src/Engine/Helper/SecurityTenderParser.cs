/*
 * Extension method that fills a SecurityTender from a Security_Tender element and rejects any
 * other element first. It follows the same pattern as SecurityArticleParser, but it reads no face
 * amount, recipient or pay-terminal info, and it also reads IssuerStoreID. The reference child is
 * looked up with ns. Scalar fields use the element's default namespace through XElementExtensions.
 */
using System;
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;
using System.Xml.Linq;
using Extensions = TALMEVIO.POSReporting.POSLogExtractorCore.Common.Extensions;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper
{
    internal static class SecurityTenderParser
    {
        public static void ParseSecurityTender(this SecurityTender securityTender, XElement securityTenderElement, XNamespace ns)
        {
            // Only the local name is compared, and the namespace is ignored.
            if (securityTenderElement.Name.LocalName != "Security_Tender")
            {
                throw new InvalidOperationException("SecurityTenderParser can be used only on 'Security_Tender' element.");
            }

            var referenceElement = securityTenderElement.Element(ns + "SecurityID_Security_Tender");

            // Reference stays unchanged when SecurityID_Security_Tender is absent.
            if (referenceElement != null)
            {
                securityTender.Reference = new ReferenceInfo();
                securityTender.Reference.ParseReferenceInfo(referenceElement, ns);
            }

            //Amount in SecurityTender tag is being ignored, since we are receiving this tag, (as per specification this is deprecated and shouldn't be used)
            //Amount is common for all Security tenders based on mapping (Money.Amount).

            securityTender.ValidFrom = Extensions.ToDateTimeWithDefault(securityTenderElement.SafeExtractValueFromElement("ValidFrom"), default(DateTime));
            // default(DateTime) and 0 are passed as the fallbacks when ValidFrom, ValidTo or
            // TypeID are missing.
            securityTender.ValidTo = Extensions.ToDateTimeWithDefault(securityTenderElement.SafeExtractValueFromElement("ValidTo"), default(DateTime));
            securityTender.TypeId = Extensions.ToIntWithDefault(securityTenderElement.SafeExtractValueFromElement("TypeID"), 0);
            securityTender.TransactionId = securityTenderElement.SafeExtractValueFromElement("TransactionId") ?? string.Empty;
            // The Type attribute goes through Extensions.ToEnum with no default argument, unlike
            // the Validated conversion below.
            securityTender.SecurityType = Extensions.ToEnum<SecurityType>(securityTenderElement.SafeExtractValueFromAttribute("Type"));
            securityTender.IsCommited = Extensions.ToBoolWithDefault(securityTenderElement.SafeExtractValueFromAttribute("IsCommited"), false);
            securityTender.Validated = Extensions.ToEnumWithDefault(securityTenderElement.SafeExtractValueFromAttribute("Validated"), ValidationMode.None);
            // IssuerStoreID, like TransactionId and SecurityCode, becomes an empty string when
            // missing.
            securityTender.IssuerStoreId = securityTenderElement.SafeExtractValueFromAttribute("IssuerStoreID") ?? string.Empty;
            securityTender.SecurityCode = securityTenderElement.SafeExtractValueFromAttribute("SecurityCode") ?? string.Empty;
        }
    }
}

/*
 * Fills a TenderInfo from a tender element and its parent. The flags and attributes are required.
 * Amount data comes from the Amount_Tender child. Without that child, or without its
 * OriginalFaceAmount, only OriginalFaceAmount is set, to zero. Otherwise every amount field is
 * parsed, and outgoing tenders get a negated OriginalFaceAmount.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;
using Extensions = TALMEVIO.POSReporting.POSLogExtractorCore.Common.Extensions;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Helper
{
    public class TenderInfoHelper
    {
        public static void ExtractTenderInfoData(TenderInfo ti, XElement tender, XNamespace Ns)
        {
            // The parent must carry a VoidFlag attribute. Convert.ToBoolean accepts only "true" or
            // "false" in any letter case and throws otherwise.
            ti.VoidFlag = Convert.ToBoolean(tender.Parent.Attribute("VoidFlag").Value);
            // The same TenderType attribute is stored in both TenderType and POSLogTenderType.
            ti.TenderType = tender.Attribute("TenderType").Value; 
            ti.POSLogTenderType = tender.Attribute("TenderType").Value;
            ti.Direction = Extensions.ToEnum<Direction>(tender.Attribute("Direction").Value);

            // Both early returns leave CurrencyCode, Amount, the currency dates, ExchangeRate and
            // ServiceCharge untouched.
            if (!tender.Elements(Ns + "Amount_Tender").Any())
            {
                ti.OriginalFaceAmount = 0.0m;
                return;
            }

            if (!tender.Element(Ns + "Amount_Tender").Elements(Ns + "OriginalFaceAmount").Any())
            {
                ti.OriginalFaceAmount = 0.0m;
                return;
            }

            // From here on, CurrencyCode, Amount, CurrencyUpdateDate, ExchangeRate and
            // ServiceCharge must all exist under Amount_Tender. A missing one throws at Value.
            ti.OriginalFaceAmount = ToDecimal(Extensions.TrimDecimals(tender.Element(Ns + "Amount_Tender").Element(Ns + "OriginalFaceAmount").Value));
            ti.CurrencyCode = tender.Element(Ns + "Amount_Tender").Element(Ns + "CurrencyCode").Value;
            ti.Amount = ToDecimal(Extensions.TrimDecimals(tender.Element(Ns + "Amount_Tender").Element(Ns + "Amount").Value));
            ti.CurrencyUpdateDate = DateTime.Parse(tender.Element(Ns + "Amount_Tender").Element(Ns + "CurrencyUpdateDate").Value);
            ti.CurrencyUpdateDateOffset = DateTimeOffsetParser.Parse(tender.Element(Ns + "Amount_Tender").Element(Ns + "CurrencyUpdateDate").Value);
            ti.ExchangeRate = ToDecimal(Extensions.TrimDecimals(tender.Element(Ns + "Amount_Tender").Element(Ns + "ExchangeRate").Value));
            ti.ServiceCharge = ToDecimal(Extensions.TrimDecimals(tender.Element(Ns + "Amount_Tender").Element(Ns + "ServiceCharge").Value));

            // Only OriginalFaceAmount changes sign. Example: 25.00 with Direction Out becomes
            // -25.00, and Amount stays 25.00.
            if (ti.Direction == Direction.Out)
            {
                ti.OriginalFaceAmount = ti.OriginalFaceAmount * -1;
            }
        }

        private static decimal ToDecimal(string value)
        {
            return Extensions.ToDecimal(value);
        }
    }
}

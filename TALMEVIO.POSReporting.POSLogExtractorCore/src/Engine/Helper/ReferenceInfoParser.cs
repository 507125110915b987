/*
 * Extension method that fills a ReferenceInfo from a reference element. Child values are looked up
 * in that element's own default namespace, and the Type attribute sets ReferenceType.
 */
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;
using System.Xml.Linq;
using Extensions = TALMEVIO.POSReporting.POSLogExtractorCore.Common.Extensions;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper
{
    internal static class ReferenceInfoParser
    {
        public static void ParseReferenceInfo(this ReferenceInfo referenceInfo, XElement element, XNamespace ns)
        {
            // Each missing child leaves its property null. Lookups use the element's default
            // namespace, not ns.
            referenceInfo.Number = element.SafeExtractValueFromElement("Number");
            // ReferenceType.None is passed as the default for Extensions.ToEnumWithDefault.
            referenceInfo.ReferenceType = Extensions.ToEnumWithDefault(element.SafeExtractValueFromAttribute("Type"), ReferenceType.None);
            referenceInfo.RetailStoreID = element.SafeExtractValueFromElement("RetailStoreID");
            referenceInfo.WorkStationID = element.SafeExtractValueFromElement("WorkStationID");
            referenceInfo.NumberRangeEnd = element.SafeExtractValueFromElement("NumberRangeEnd"); 
        }
    }
}

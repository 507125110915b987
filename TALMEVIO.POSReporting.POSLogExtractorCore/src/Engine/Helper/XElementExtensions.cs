/*
 * Null-tolerant extension methods that read a child element's or an attribute's text from an
 * XElement, returning null when the element or the target is missing.
 */
using System;
using System.Xml.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper
{
    public static class XElementExtensions
    {
        public static string SafeExtractValueFromElement(this XElement element, string name)
        {
            if (element != null)
            {
                // The child is looked up in the default namespace in scope for element, or in no
                // namespace if none is declared. Callers cannot pick another namespace.
                var subElement = element.Element(element.GetDefaultNamespace() + name);
                if (subElement != null)
                    return subElement.Value;
            }
            return null;
        }

        public static string SafeExtractValueFromAttribute(this XElement element, string name)
        {
            if (element != null)
            {
                // The attribute name is used unqualified, so a namespaced attribute with the same
                // local name is not found.
                var subElement = element.Attribute(name);
                if (subElement != null)
                    return subElement.Value;
            }
            return null;
        }
    }
}

/*
 * Reads a named value from either a child element in a fixed namespace or an unqualified attribute
 * of the same name. The namespace is set once in the constructor.
 */
using System.Xml.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper
{
    public class SafeExtract
    {
        private readonly XNamespace Ns;

        public SafeExtract(XNamespace ns)
        {
            Ns = ns;
        }

        public string ExtractElementOrAttribute(XElement element, string name)
        {
            string result = null;
            if (element != null)
            {
                if (element.Element(Ns + name) != null)
                {
                    result = element.Element(Ns + name).Value;
                }

                // Checked after the child element, so an attribute wins when both exist. Example:
                // an element with a Code child "A" and a Code attribute "B" gives "B". With
                // neither, or with a null element, the result is null.
                if (element.Attribute(name) != null)
                {
                    result = element.Attribute(name).Value;
                }
            }

            return result;
        }
    }
}

/*
 * Extension method that fills an Address from an address element, with each child looked up as ns
 * plus its name.
 */
using System.Xml.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Helper
{
    public static class AddressParser
    {
        public static void Parse(this Address address, XElement addressXE, XNamespace ns)
        {
            // Street, Street2, City and Zip must be present. A missing one makes Element return
            // null, and reading Value then throws.
            address.Street = addressXE.Element(ns + "Street").Value;
            address.Street2 = addressXE.Element(ns + "Street2").Value;
            address.City = addressXE.Element(ns + "City").Value;
            address.Zip = addressXE.Element(ns + "Zip").Value;
            // Country and CountryCode are optional. When absent, the existing values on address
            // are left as they were.
            if (addressXE.Element(ns + "Country") != null) { address.Country = addressXE.Element(ns + "Country").Value; }
            if (addressXE.Element(ns + "CountryCode") != null) { address.CountryCode = addressXE.Element(ns + "CountryCode").Value; }
        }
    }
}

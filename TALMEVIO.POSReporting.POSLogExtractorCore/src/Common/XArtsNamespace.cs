/*
 * Holds two shared XNamespace values; LINQ to XML joins one with a local name, as xmlns + "Name",
 * to form a namespace-qualified XName.
 */
using System.Xml.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Common
{
    public static class XArtsNamespace
    {
        public static System.Xml.Linq.XNamespace xmlns = "http://www.nrf-arts.org/IXRetail/namespace/";

        public static System.Xml.Linq.XNamespace   lrsns = "http://www.bramevan.no/TALMEVIO/IXRetail/extension";
    }
}

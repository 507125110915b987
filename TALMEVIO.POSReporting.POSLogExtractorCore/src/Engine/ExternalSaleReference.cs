using System.Collections.Generic;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// A sale reference from an external provider, with its identifiers. Identificators is not set
    /// up by default and may be null.
    /// </summary>
    public class ExternalSaleReference
    {
        /// <summary>
        /// Identificators
        /// </summary>
        public List<string> Identificators { get; set; }
        /// <summary>
        /// The provider of the external identificator
        /// </summary>
        public string ExternalProvider { get; set; }
        /// <summary>
        /// The external reference id 
        /// </summary>
        public string ExternalReferenceId { get; set; }
    }
}

using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains digital signature
    /// </summary>
    public class DigitalSignature
    {
        /// <summary>
        /// Version of the signature
        /// </summary>
        public int Version { get; set; }
        /// <summary>
        /// The signature
        /// </summary>
        public string Signature { get; set; }
    }
}

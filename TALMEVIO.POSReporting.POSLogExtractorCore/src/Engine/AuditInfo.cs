using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Info about audit type and result.
    /// </summary>
    public class AuditInfo
    {

        /// <summary>
        /// Audit type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Result
        /// </summary>
        public string Result { get; set; }
    }
}

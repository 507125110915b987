using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Operator'd authorization log
    /// </summary>
    public class FunctionAuthorization
    {
        /// <summary>
        /// Function operator is logging authorization for.
        /// </summary>
        public string Function { get; set; }
        /// <summary>
        /// Operator that allowed the action.
        /// </summary>
        public string OperatorId { get; set; }
        /// <summary>
        /// Date and time when action was applied.
        /// </summary>
        public DateTime AuthorizationDatetime { get; set; }
        /// <summary>
        /// LineItemSequenceNumber
        /// </summary>
        public int? LineItemSequenceNumber { get; set; }
    }
}

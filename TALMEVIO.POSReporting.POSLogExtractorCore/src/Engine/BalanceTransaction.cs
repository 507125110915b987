using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Transaction class containing generic balance transaction inforamtion.
    /// </summary>
    public class BalanceTransaction
    {
        /// <summary>
        /// Balance type
        /// </summary>
        public BalanceType BalanceType { get; set; }


        /// <summary>
        /// Iteration
        /// </summary>
        public byte Iteration { get; set; }

        /// <summary>
        /// Date
        /// </summary>
        public DateTime Date { get; set; }
        
        /// <summary>
        /// Retail store id.
        /// </summary>
        public int RetailStoreId { get; set; }
        /// <summary>
        /// Workstation id.
        /// </summary>
        public int WorkstationId { get; set; }
        /// <summary>
        /// Operator id.
        /// </summary>
        public string OperatorId { get; set; }
        /// <summary>
        /// Text
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Batch Info
        /// </summary>
        public List<BalanceBatch> BalanceBatches { get; set; }

        /// <summary>
        /// Batch Info
        /// </summary>
        [Obsolete("From poslog v68 use BalanceBatches")]
        public BalanceBatch BalanceBatch 
        { 
            // Returns null when BalanceBatches is empty. It throws if BalanceBatches has been set
            // to null, because FirstOrDefault is an extension method called on a null list.
            get => BalanceBatches.FirstOrDefault(); 
        }
        
        /// <summary>
        /// Shift id
        /// </summary>
        public string ShiftId { get; set; }

        /// <summary>
        /// Instantiates the balance transaction
        /// </summary>
        public BalanceTransaction()
        {
            // Starts with an empty list so that BalanceBatch and callers that add to the list do
            // not fail on a new instance.
            BalanceBatches = new List<BalanceBatch>();
        }
    }
}

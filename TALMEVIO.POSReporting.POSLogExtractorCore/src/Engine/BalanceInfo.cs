using System;
using System.Collections.Generic;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains balance info. Can be start/end/float balance.
    /// Contans info of balance in local currency, and currency info.
    /// </summary>
    public class BalanceInfo
    {
        /// <summary>
        /// Balance in local currency
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// Tender type
        /// </summary>
        public string TenderType { get; set; }
        /// <summary>
        /// Operator id
        /// </summary>
        public string OperatorID { get; set; }
        /// <summary>
        /// POS id
        /// </summary>
        public string WorkstationID { get; set; }
        /// <summary>
        /// Store id
        /// </summary>
        public string RetailStoreID { get; set; }
        /// <summary>
        /// Balance date
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime BalanceDate { get; set; }
        /// <summary>
        /// Shift id
        /// </summary>
        public string ShiftId { get; set; }

        /// <summary>
        /// Balance date with timezone parameter
        /// </summary>
        public DateTimeOffset BalanceDateOffset { get; set; }

        /// <summary>
        /// Rounded amount in currency and currency code
        /// </summary>
        public decimal CurrencyAmount { get; set; }
        /// <summary>
        /// Details of different currencies
        /// </summary>
        public List<BalanceInfo> CurrencyDetails { get; set; }

        /// <summary>
        /// Currency info given in poslog under balance element @date="2017-02-12" tendertype="6" currency="USD" balance="0.3"
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Sub infos
        /// </summary>
        public List<BalanceInfo> SubInfos { get; set; }

        /// <summary>
        /// Raw value of the balance type as read from the log. BalanceType holds the parsed form.
        /// </summary>
        public string TypeValue { get; set; }

        /// <summary>
        /// Null means no control amount was logged, which is different from a logged 0.
        /// </summary>
        public decimal? ControlAmount { get; set; }

        public string ControlCurrency { get; set; }

        public string BatchNumber { get; set; }
        
        public BalanceType BalanceType { get; set; }

        /// <summary>
        /// Generates a BalanceInfo object based on the ReferenceInfo given
        /// </summary>
        public BalanceInfo(ReferenceInfo reference)
        {
            // Throws NullReferenceException when reference is null. Note that OperatorID is filled
            // from reference.Number, not from an operator field.
            this.RetailStoreID = reference.RetailStoreID;
            this.WorkstationID = reference.WorkStationID;
            this.OperatorID = reference.Number;
        }
        /// <summary>
        /// Generates a BalanceInfo object
        /// </summary>
        public BalanceInfo()
        {
        }
    }
}

/*
 * A POS receipt with its article lines and payments, identified by cart id and by store, register
 * and sequence numbers.
 */
using SurveillanceService.Contract.Common;
using System.Collections.Generic;

namespace SurveillanceService.Contract.POS
{
    public class PosReceipt
    {
        /// <summary>
        /// Both lists start empty, not null, unless a caller assigns null.
        /// </summary>
        public List<ArticleInfo> Items { get; set; } = [];
        public List<PaymentInfo> Payments { get; set; } = [];
        public string CartId { get; set; }
        public int StoreNumber { get; set; }
        public int CashRegisterNumber { get; set; }
        public int SequenceNumber { get; set; }
        public decimal TotalAmount { get; set; }
        public CurrencyCode Currency { get; set; }
    }
}

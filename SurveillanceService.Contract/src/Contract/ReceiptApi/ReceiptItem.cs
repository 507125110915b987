/*
 * One line of a receipt: its article, quantity, unit price, and totals and discounts with and
 * without the subtotal discount.
 */
using SurveillanceService.Contract.Common;

namespace SurveillanceService.Contract.ReceiptApi
{
    public class ReceiptItem
    {
        public Article Article { get; set; }
        public ItemQuantity Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// No code here derives one total from another; all of these are stored values.
        /// </summary>
        public decimal TotalExcludingSubtotalDiscount { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal TotalDiscountExcludingSubtotal { get; set; }
    }
}

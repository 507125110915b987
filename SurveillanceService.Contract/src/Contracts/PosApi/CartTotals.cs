using System;

namespace SurveillanceService.Contracts.PosApi
{
    /// <summary>
    /// Example: 2 × 10.00 less a 1.00 line discount and a 2.00 cart discount gives a
    /// SaletotalAmount of 17.00.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public class CartTotals
    {
        /// <summary>
        /// Amount that has to be payed for the cart. Equals the sum of all quantities * unit prices - discounts - cart discounts.
        /// </summary>
        public decimal SaletotalAmount { get; set; }

        /// <summary>
        /// Totals for discounts applied at Cart level.
        /// </summary>
        public CartDiscountTotal[] CartDiscountTotals { get; set; }
    }
}

using System;

namespace SurveillanceService.Contracts.PosApi
{
    /// <summary>
    /// Holds the cart-level discount amount for a single DiscountType.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public class CartDiscountTotal
    {
        /// <summary>
        /// The type of discount
        /// </summary>
        public DiscountType DiscountType { get; set; }

        /// <summary>
        /// The total discount
        /// </summary>
        public decimal TotalDiscountAmount { get; set; }
    }
}

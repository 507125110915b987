using SurveillanceService.Contract.Common;
using System;

namespace SurveillanceService.Contracts.PosApi
{
    /// <summary>
    /// Same shape as ItemQuantity but with fields. For example, 0.5 with Kilogram is half a
    /// kilogram.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public class CartItemQuantity
    {
        /// <summary>
        /// The quantity of this article.
        /// </summary>
        public decimal Quantity;

        /// <summary>
        /// The unit of measure used.
        /// </summary>
        public UnitOfMeasure UnitOfMeasure;
    }
}

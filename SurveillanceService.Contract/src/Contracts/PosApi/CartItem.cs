using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.PosApi;
using System;

namespace SurveillanceService.Contracts.PosApi
{
    /// <summary>
    /// CartItemIdentificator is the number listed in Cart.AddedCartItemIdentificators and referred
    /// to by CouponDto.CartItemIdentificator. These are fields, so System.Text.Json needs
    /// IncludeFields to serialize them.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public class CartItem
    {
        /// <summary>
        /// The article for this cart item.
        /// </summary>
        public Article Article;

        /// <summary>
        /// The identificator of the cart item
        /// </summary>
        public int CartItemIdentificator;

        /// <summary>
        /// The current quantity for the cart item
        /// </summary>
        public CartItemQuantity Quantity;

        /// <summary>
        /// The current total for the item
        /// </summary>
        public decimal Total;

        /// <summary>
        /// Any discounts
        /// </summary>
        public CartItemDiscountDetail[] DiscountDetails;

        /// <summary>
        /// Note for the item in the cart.
        /// </summary>
        public string Note;

        /// <summary>
        /// If the item have been returned for a refund
        /// </summary>
        public bool IsReturn;
    }
}

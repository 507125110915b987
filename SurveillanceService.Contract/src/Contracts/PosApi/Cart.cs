using SurveillanceService.Contract.Common;
using System;
using SurveillanceService.Contracts.Common;

namespace SurveillanceService.Contracts.PosApi
{
    /// <summary>
    /// Most members are public fields, which System.Text.Json serializes only when IncludeFields is
    /// enabled. AddedCartItemIdentificators is the only property here. Currency is nullable, so it
    /// can stay null when no currency is set.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public class Cart
    {
        /// <summary>
        /// The current products in the cart owned by the cashier.
        /// </summary>
        public CartItem[] Items;

        /// <summary>
        /// The current currency of the cart
        /// </summary>
        public CurrencyCode? Currency;

        /// <summary>
        /// The current totals of the cart.
        /// </summary>
        public CartTotals Totals;

        /// <summary>
        /// The ID of the current cart
        /// </summary>
        public CartIdentificator CartId;

        /// <summary>
        /// The current payments of the cart
        /// </summary>
        public CartPayment[] Payments;

        /// <summary>
        /// Cart text or note to customer
        /// </summary>
        public string Note;

        /// <summary>
        /// The loyalty card connected to the cart.
        /// </summary>
        public CartLoyalty Loyalty;

        /// <summary>
        /// An array containing the identificator of the cart items added in the most recent operation. 
        /// This property will never contain any identificators for removed cart items. This also means that cart items simply getting a new quantity will also not be returned.
        /// </summary>
        public int[] AddedCartItemIdentificators { get; set; }

        /// <summary>
        ///  Coupons that have been used for this cart (not stored in the database)
        /// </summary>
        public CouponDto[] Coupons;
    }
}

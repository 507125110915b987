using System;

namespace SurveillanceService.Contracts.Common
{
    /// <summary>
    /// CartItemIdentificator is a non-nullable int, so it reads 0 when not populated. It refers to
    /// CartItem.CartItemIdentificator. IsUsed, IsActive and IsSelectable are separate flags, so a
    /// coupon can be active and already used.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public class CouponDto
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImgUrl { get; set; }
        public string CouponNumber { get; set; }
        /// <summary>
        /// Whether the coupon have been used
        /// </summary>
        public bool IsUsed { get; set; }
        /// <summary>
        /// Whether the coupon is still valid from a date, time period or other conditions perspective
        /// </summary>
        public bool IsActive { get; set; }
        /// <summary>
        /// Whether the coupon is applicable to any selected articles in sale or not
        /// </summary>
        public bool IsSelectable { get; set; }
        /// <summary>
        /// The date from which the coupon is valid
        /// </summary>
        public DateTime? ValidFromDate { get; set; }
        /// <summary>
        /// The date to which the coupon is valid
        /// </summary>
        public DateTime? ValidToDate { get; set; }
        /// <summary>
        /// The sale/cart item the coupon should be applied on (only populated when used for existing sales or part of a resposnse)
        /// </summary>
        public int CartItemIdentificator { get; set; }
        /// <summary>
        /// The total discount amounth that can be applied using the coupon (might be 0.0 for SU/POS coupons)
        /// </summary>
        public decimal Amount { get; set; }
    }
}

/*
 * Obsolete struct pairing a discount type from the Contracts namespace with its total amount and
 * the coupon code used.
 */
using SurveillanceService.Contracts.PosApi;
using System;

namespace SurveillanceService.Contract.PosApi
{
    [Obsolete("No longer in use, will be removed in future ")]
    public struct CartItemDiscountDetail
    {
        public DiscountType DiscountType;
        public decimal TotalDiscountAmount;
        public string CouponCodeUsed;
    }
}

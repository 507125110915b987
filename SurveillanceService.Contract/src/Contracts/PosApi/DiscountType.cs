using System;

namespace SurveillanceService.Contracts.PosApi
{
    /// <summary>
    /// Line is 0, so an unset DiscountType in CartDiscountTotal or CartItemDiscountDetail reads as
    /// Line.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public enum DiscountType
    {
        /// <summary>
        /// A discount applicable to a specific product
        /// </summary>
        Line,
        /// <summary>
        /// A discount that applies before totals are calculated on a cart
        /// </summary>
        Subtotal,
        Group,
        CustomerGroup,
        ArticleBundle,
        Model,
        MemberPrice,
        CampaignPrice,
    }
}

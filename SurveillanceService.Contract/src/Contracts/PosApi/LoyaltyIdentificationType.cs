using System;

namespace SurveillanceService.Contracts.PosApi
{
    /// <summary>
    /// Used by CartLoyalty.IdentifiedByType, which stays null for a plain loyalty number.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public enum LoyaltyIdentificationType
    {
        /// <summary>
        /// When the identification is done via a loyalty card. Check the name type by which the loyalty number was identified for the type of loyalty card used for member identification
        /// </summary>
        LoyaltyCard,
        SocialSecurityId,
        LoyaltyNumber
    }
}

using System;

namespace SurveillanceService.Contracts.PosApi
{
    /// <summary>
    /// A member is identified either by LoyaltyNumber alone or by IdentifiedByNumber with
    /// IdentifiedByType. IdentifiedByType stays null for a plain loyalty number. DeviceId and
    /// ExternalLoyaltyNumber are needed for anonymous enrollments, but they carry no [Required], so
    /// validation does not check them.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public class CartLoyalty
    {
        /// <summary>
        /// The loyalty number. Either this property is defined or the loyalty is identifier with either encoded or manual mode
        /// </summary>
        public string LoyaltyNumber { get; set; }

        /// <summary>
        /// The loyalty is identified by a card or other means of identification connected to the enrolled member
        /// </summary>
        public string IdentifiedByNumber { get; set; }

        /// <summary>
        /// The type by which the loyalty number was identified. Note that this is null if the losyalty member was idenfified with a regular loyalty number
        /// </summary>
        public LoyaltyIdentificationType? IdentifiedByType { get; set; }

        /// <summary>
        /// The web association ID that was used to identify the loyalty member when they signed up
        /// </summary>
        public string AssociationId { get; set; }

        /// <summary>
        /// Insicator used to reqeust the receipt subscription from the loyalty member. By setting this the member will receive an email with the printed recipet when the order is finished.
        /// </summary>
        public bool DigitalReceiptSubscription { get; set; }

        /// <summary>
        /// Required for anonymous enrollments
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Required for anonymous enrollments
        /// </summary>
        public string ExternalLoyaltyNumber { get; set; }
    }
}

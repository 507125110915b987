using System;

namespace SurveillanceService.Contracts.PosApi
{
    /// <summary>
    /// As a struct, it is copied when assigned to a variable. Change an array element through
    /// Payments[i].Amount to keep the change.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public struct CartPayment
    {
        public string PaymentReferenceNumber;
        public decimal Amount;
        public PaymentType Type;
        public string PrintText;
    }

    /// <summary>
    /// Numbers differ from TenderType, so map by name rather than by cast: Cash is 2 here but 1 in
    /// TenderType. An unset Type reads as CreditDebit (0).
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public enum PaymentType
    {
        /// <summary>
        /// Credit card
        /// </summary>
        CreditDebit,

        Credit,

        /// <summary>
        /// Cash
        /// </summary>
        Cash,

        /// <summary>
        /// Gift card
        /// </summary>
        GiftCard,

        /// <summary>
        /// Voucher
        /// </summary>
        Coupon,

        /// <summary>
        /// A payment with a cheque
        /// </summary>
        Check,

        /// <summary>
        /// A generic finance payment
        /// </summary>
        Finance,

        /// <summary>
        /// Credit note payment, TenderType = CreditNote
        /// </summary>
        CreditNote
    }
}

/*
 * Holds one tender line of a transaction, adding amounts, card, coupon, currency and invoice
 * details to the shared line data. Gift card and credit note data sit in the nested SecurityTender
 * object, which only code in this assembly can assign. The obsolete read-only properties read from
 * that object each time they are called. When it or its Reference is missing, they fall back to
 * null, false, SecurityType.NA or ValidationMode.None.
 */
using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class TenderInfo : LineInfo
    {
        public string TenderType { get; set; }

        public string POSLogTenderType { get; set; }

        public decimal OriginalFaceAmount { get; set; }

        public string PaymentCardID { get; set; }

        [Obsolete("Use SecurityTender.Reference.Number instead.")]
        public string GiftCardNumber
        {
            get
            {
                // Returns the reference number only for gift card references; a credit note
                // reference gives null here and its number through CreditNoteId instead.
                if (SecurityTender != null && SecurityTender.Reference != null && SecurityTender.Reference.ReferenceType == ReferenceType.Security_GiftCard)
                    return SecurityTender.Reference.Number;
                return null;
            }
        }

        [Obsolete("Use SecurityTender.Reference.TypeId instead.")]
        public string GiftCardTypeId
        {
            get
            {
                // TypeId is an int, so any SecurityTender that is present gives a string, such as
                // "0" when TypeId was never set; null only means SecurityTender is absent.
                if (SecurityTender != null)
                    return SecurityTender.TypeId.ToString();
                return null;
            }
        }

        public PayTerminalInfo PayTerminalInfo { get; set; }

        /// <summary>
        /// AuthorizationIdentificationResponse
        /// </summary>
        public string CreditInfo_ReferenceNumber { get; set; }

        /// <summary>
        /// AdditionalSecurityCode
        /// </summary>
        public string CreditInfo_ReferenceText { get; set; }

        public decimal Amount { get; set; }

        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime CurrencyUpdateDate { get; set; }

        /// <summary>
        /// This is the offset-based counterpart of CurrencyUpdateDate; the two are separate
        /// auto-properties, so setting one does not update the other.
        /// </summary>
        public DateTimeOffset CurrencyUpdateDateOffset { get; set; }

        public decimal ExchangeRate { get; set; }

        public decimal ServiceCharge { get; set; }

        public string CouponId { get; set; }

        public string CouponEANCode { get; set; }

        public string CouponExternalReference { get; set; }

        public string CouponProviderId { get; set; }

        public string CouponInterleavedCode { get; set; }

        /// <summary>
        /// True if a coupon has been committed (typicallty used or unused). None = Coupon was lose and not part of a committed coupon set.
        /// </summary>
        public bool IsCouponCommited { get; set; }

        public ValidationMode CouponValidationMode { get; set; }

        [Obsolete("Use SecurityTender.TransactionId instead.")]
        public string TenderTransactionId
        {
            get
            {
                // Unlike the reference-based getters, this one needs only SecurityTender, because
                // TransactionId sits directly on it.
                if (SecurityTender != null)
                    return SecurityTender.TransactionId;
                return null;
            }
        }

        [Obsolete("Use SecurityTender.Reference.Number instead.")]
        public string CreditNoteId
        {
            get
            {
                // Mirrors GiftCardNumber: a number appears only when the reference is typed
                // Security_CreditNote, so at most one of the two properties is non-null for a
                // tender.
                if (SecurityTender != null && SecurityTender.Reference != null && SecurityTender.Reference.ReferenceType == ReferenceType.Security_CreditNote)
                    return SecurityTender.Reference.Number;
                return null;
            }
        }

        [Obsolete("Use SecurityTender.Reference.RetailStoreId instead.")]
        public string Security_RetailStoreID
        {
            get
            {
                // Store and workstation ids are returned for any reference type, unlike the number
                // getters, which check the reference type.
                if (SecurityTender != null && SecurityTender.Reference != null)
                    return SecurityTender.Reference.RetailStoreID;
                return null;
            }
        }

        [Obsolete("Use SecurityTender.Reference.WorkstationId instead.")]
        public string Security_WorkStationID
        {
            get
            {
                if (SecurityTender != null && SecurityTender.Reference != null)
                    return SecurityTender.Reference.WorkStationID;
                return null;
            }
        }

        public string TenderId { get; set; }

        public bool Invoiced { get; set; }

        public string InvoiceNumber { get; set; }

        [Obsolete("Use SecirutyTender.SecurityType instead.")]
        public SecurityType SecurityTenderType
        {
            get
            {
                // SecurityType.NA marks a tender with no SecurityTender, so callers can test for
                // that case without a null check.
                if (SecurityTender != null)
                    return SecurityTender.SecurityType;
                else
                    return SecurityType.NA;
            }
        }

        [Obsolete("Use SecurityTender.IsCommited instead.")]
        public bool IsCommited
        {
            get
            {
                // False covers both an uncommitted security tender and a tender that has no
                // security tender.
                if (SecurityTender != null)
                    return SecurityTender.IsCommited;
                return false;
            }
        }

        [Obsolete("Use SecurityTender.Validated instead.")]
        public ValidationMode Validated
        {
            get
            {
                // ValidationMode.None is also returned when SecurityTender is missing, so the
                // result alone cannot tell that case apart from a tender explicitly set to None.
                if (SecurityTender != null)
                    return SecurityTender.Validated;
                else
                    return ValidationMode.None;
            }
        }
        /// <summary>
        /// Every obsolete security getter above reads from this property. The internal setter
        /// limits assignment to this assembly, but outside code can still change the object's
        /// public members.
        /// </summary>
        public SecurityTender SecurityTender { get; internal set; }
    }
}

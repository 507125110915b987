using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Security tender (gift card or credit note); the obsolete TenderInfo accessors read their
    /// values from here.
    /// </summary>
    public class SecurityTender
    {
        public SecurityType SecurityType { get; set; }

        public string SecurityCode { get; set; }

        public ValidationMode Validated { get; set; }

        public bool IsCommited { get; set; }

        /// <summary>
        /// Returned as a string by TenderInfo.GiftCardTypeId.
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        /// The date the gift card/ credit note was effective from
        /// </summary>
        public DateTime ValidFrom { get; set; }

        /// <summary>
        /// The date the gift card/ credit note was effective to. Credit notes are often valid 6 months.
        /// </summary>
        public DateTime ValidTo { get; set; }
        public string TransactionId { get; set; }
        public ReferenceInfo Reference { get; set; }
        public string IssuerStoreId { get; set; }
    }
}

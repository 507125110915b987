using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper;
using System;
using System.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos
{
    public class SecurityArticle
    {
        /// <summary>
        ///  General "type" of security item. If the security type is GiftCard, SecurityCodeType must be Integer.
        /// </summary>
        public SecurityType SecurityType { get; set; }

        /// <summary>
        /// Value identifying a security item.
        /// </summary>
        public string SecurityCode { get; set; }

        /// <summary>
        /// How the security item was validated when sold/added.
        /// </summary>
        public ValidationMode Validated { get; set; }

        /// <summary>
        /// Defines if the security item was committed as a part a sale or return transaction.
        /// </summary>
        public bool IsCommited { get; set; }

        /// <summary>
        /// Identifies the type of security item.
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        /// Specifies start date for an item's validity. 
        /// </summary>
        public DateTime ValidFrom { get; set; }

        /// <summary>
        /// Specifies end date for an item's validity.
        /// </summary>
        public DateTime ValidTo { get; set; }

        /// <summary>
        /// Specifies the transaction where the security item was either sold or returned.
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// Specifies the security's original currency and amount (which could differ from the value used where the item is committed).
        /// </summary>
        public Money FaceAmount { get; set; }

        /// <summary>
        /// PayTerminalInfo
        /// </summary>
        public PayTerminalInfo PayTerminalInfo { get; set; }

        /// <summary>
        /// Reference
        /// </summary>
        public ReferenceInfo Reference { get; set; }

        /// <summary>
        /// May be null when the log names no recipient.
        /// </summary>
        public Receipient Receipient { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains info about customer order
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Continue", Justification = "To keep in line with Contoso ERP")]
    public class CustomerOrderInfo
    {
        /// <summary>
        /// Id of order
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        public string ID { get; set; }
        /// <summary>
        /// External id of order
        /// </summary>
        public string ExternalID { get; set; }
        /// <summary>
        /// Action taken on customer order
        /// </summary>
        public ChangeActionType ChangeAction { get; set; }
        /// <summary>
        /// Order stauts
        /// </summary>
        public OrderStatus Status { get; set; }
        /// <summary>
        /// Type of order
        /// </summary>
        public OrderType Type { get; set; }
        /// <summary>
        /// Order source
        /// </summary>
        public OrderSource Source { get; set; }
        /// <summary>
        /// Date of order
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Date of order
        /// </summary>
        public DateTimeOffset DateOffset { get; set; }
        /// <summary>
        /// Order offer deadline
        /// </summary>

        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime OfferDeadline { get; set; }
        /// <summary>
        /// Order offer deadline
        /// </summary>
        public DateTimeOffset OfferDeadlineOffset { get; set; }
        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Customer description
        /// </summary>
        public string CustomerDescription { get; set; }
        /// <summary>
        /// Determines whether order requires exclusive receipt printing
        /// </summary>
        public bool RequiresExclusiveReceipt { get; set; }
        /// <summary>
        /// Determines whether customer must sign on order
        /// </summary>
        public bool RequiresCustomerSignature { get; set; }
        /// <summary>
        /// Determines if the order has a fixed price. Fixed price orders contain information used in conjunction with link discounts.
        /// </summary>
        public bool IsFixedPriceCustomerOrder { get; set; }

        /// <summary>
        /// Reason code for Customer Order Description
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        public int SubtotalDiscountReasonCodeId { get; set; }

        /// <summary>
        /// Reason code text
        /// </summary>
        public string SubtotalDiscountReasonCodeText { get; set; }

        /// <summary>
        /// Subtotal discount percent
        /// </summary>
        public decimal SubtotalDiscountPercent { get; set; }
        /// <summary>
        /// Subtotal discount amount
        /// </summary>
        public decimal SubtotalDiscountAmount { get; set; }
        /// <summary>
        /// Order delivery info
        /// </summary>
        public Delivery Delivery { get; set; }
        /// <summary>
        /// Order reference id
        /// </summary>
        public string ReferenceNumber { get; set; }
        /// <summary>
        /// Order reference text
        /// </summary>
        public string ReferenceText { get; set; }
        /// <summary>
        /// Order lines
        /// </summary>
        public List<CustomerOrderLineInfo> OrderLines { get; set; }

        /// <summary>
        /// Reason csode for wider order change
        /// </summary>
        public int? ChangeReasonCode { get; set; }

        /// <summary>
        /// Paged based transactions only.
        /// </summary>
        public CommunicationChannelInfo CommunicationChannelInfos { get; set; }

        /// <summary>
        /// Order version
        /// </summary>
        public int? OrderVersion { get; set; }

        /// <summary>
        /// Order variant
        /// </summary>
        public string OrderVariant { get; set; }
    }
}

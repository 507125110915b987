using System;
using System.Collections.Generic;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// One POS log transaction with totals, VAT, time stamps, references and loyalty data, as read
    /// from the log.
    /// </summary>
    public class TransactionInfo
    {
        /// <summary>
        /// TrailerText, StructuredNotes and FunctionAuthorizations start empty so callers can add
        /// or loop without null checks; VatGroups, DiscountTotals and MixMatchBenefits are not
        /// created and stay null until set.
        /// </summary>
        public TransactionInfo()
        {
            // ReferenceType starts at None, so a transaction with no link to another one needs no
            // further setup.
            ReferenceType = ReferenceType.None;
            TrailerText = new List<string>();
            // An empty array, not a list; adding notes means replacing the array.
            StructuredNotes = new StructuredNoteLineItem[] { };
            FunctionAuthorizations = new List<FunctionAuthorization>();
        }

        public string RetailStoreCity { get; set; }

        public string RetailStorePostalCode { get; set; }

        public string RetailStoreAddress { get; set; }
        /// <summary>
        /// This property is hardcoded to return zero in POSLogSales
        /// </summary>
        public decimal TaxOnYieldEntitledAmount { get; set; }

        public int InternalTransferStoreId { get; set; }

        public TransactionType TransactionType { get; set; }

        public bool CancelFlag { get; set; }

        public CancelFlagReasonType CancelFlagReason { get; set; }

        public string OperatorID { get; set; }

        public string RetailStoreID { get; set; }

        public string GlobalLocationNumber { get; set; }

        public string WorkstationID { get; set; }

        /// <summary>
        /// Ids are strings, so leading zeros and non-numeric values are kept as given.
        /// </summary>
        public string TransactionID { get; set; }

        /// <summary>
        /// Position of the Transaction in the POS Log
        /// </summary>
        public string SequenceNumber { get; set; }

        /// <summary>
        /// Kept apart from SequenceNumber; the position in the log and the sending sequence can
        /// differ.
        /// </summary>
        public string SendingSequenceNumber { get; set; }

        public string ExternalID { get; set; }

        public string ExternalPOSLogStorageID { get; set; }

        /// <summary>
        /// The organizational unit that did the sale in a cash order system
        /// </summary>
        public string OrganizationNumber { get; set; }

        /// <summary>
        /// A public field, not a property, so anything that reads only properties will not see it;
        /// null means no reason code.
        /// </summary>
        public int? ReasonCodeKey;

        public string OperatorName { get; set; }
        /// <summary>
        /// The date and time when the balance day was started. Stored as the local time in the time zone.
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime? BalanceDate { get; set; }

        /// <summary>
        /// The date and time when the balance day was started.
        /// If PEF sent timezones, the value will be the balancing value in correct timezone (UTC = local time in the time zone)
        /// If PEF didn't, the value will be local time in the time zone.
        /// </summary>
        public DateTimeOffset? BalanceDateOffset { get; set; }

        /// <summary>
        /// The date and time of the transaction in the format of DateTime
        /// NOTE: HH-mm stored in PEF BE6 is in UTC format. We want hours and minutes to be in local time format i.e. TimeZoneInfo.Local.
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime BeginDateTime { get; set; }

        /// <summary>
        /// Same moment as BeginDateTime, but keeping the offset so the date does not change with
        /// the server's time zone.
        /// </summary>
        public DateTimeOffset BeginDateTimeOffset { get; set; }

        /// <summary>
        /// The end date and time of the transaction in the format of DateTime
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime EndDateTime { get; set; }

        /// <summary>
        /// NOTE: Starts at 1970-01-01. Modified based on timezone offset and UtcOffsetMinute
        /// </summary>
        public DateTimeOffset EndDateTimeOffset { get; set; }

        /// <summary>
        /// Plain int key with no link here to BeginDateTimeOffset; zero when not set.
        /// </summary>
        public int TimeKey { get; set; }

        public string MembershipType { get; set; }

        /// <summary>
        /// Always 0
        /// </summary>
        public decimal SaleTotal { get; set; }

        /// <summary>
        /// Rounding applied at subtotal level, kept apart from the rounded totals.
        /// </summary>
        public decimal SubtotalRounding { get; set; }

        /// <summary>
        /// RetailTransaction NetAmount - VAT 
        /// </summary>
        public decimal Subtotal { get; set; }

        /// <summary>
        /// Rounded cash amount (e.g. 24,95 -> 25)
        /// </summary>
        public decimal SaleTotalRoundedForCash { get; set; }

        /// <summary>
        /// Rounded total, distinct from SaleTotalRoundedForCash, which is rounded for cash payment.
        /// </summary>
        public decimal SaleTotalRounded { get; set; }

        /// <summary>
        /// Total before discounts, to compare with the discounted totals.
        /// </summary>
        public decimal SaleTotalUndiscounted { get; set; }

        /// <summary>
        /// Amount that earns yield points; TaxOnYieldEntitledAmount is the matching tax field.
        /// </summary>
        public decimal YieldEntitledAmount { get; set; }

        /// <summary>
        /// The benefit the customer gets based on his/her yield points
        /// Deducted from the total total as a payment in the Finance section.
        /// </summary>
        public decimal BonusAmount { get; set; }

        /// <summary>
        /// When in return receipts, this will have a negative value.
        /// </summary>
        public decimal TaxOnBonusAmount { get; set; }

        /// <summary>
        /// Marks a transaction with no sale.
        /// </summary>
        public bool Nullsale { get; set; }

        /// <summary>
        /// Set to None by the constructor; ReferenceInfo carries the actual link and can be null
        /// even when this is set.
        /// </summary>
        public ReferenceType ReferenceType { get; set; }
        /// <summary>
        /// Links to a transaction or order that this transaction is referencing
        /// Note that ReferenceType is defined here but the reference info and the refrerence ids are set on transaction level.
        /// </summary>
        public ReferenceInfo ReferenceInfo { get; set; }
        /// <summary>
        /// The default currency specified on transaction level
        /// </summary>
        public string CurrencyCode { get; set; }

        /// <summary>
        /// True if transaction was a training mode transaction.
        /// </summary>
        public bool TrainingModeFlag { get; set; }

        /// <summary>
        /// Customer id, separate from both the loyalty number and MemberNumber.
        /// </summary>
        public string CustomerID { get; set; }

        /// <summary>
        /// Null means no social control reason was given.
        /// </summary>
        public int? SocialControlReasonID { get; set; }

        /// <summary>
        /// Balance and retail flags are separate booleans, so both or neither may be set.
        /// </summary>
        public bool IsBalanceTransaction { get; set; }

        public bool IsRetailTransaction { get; set; }

        [Obsolete("Use Loyalty.LoyaltyNumber instead.")]
        public string LoyaltyNumber
        {
            get
            {
                // Returns null when no loyalty data is attached, not an empty string.
                if (Loyalty != null)
                    return Loyalty.LoyaltyNumber;
                else
                    return null;
            }
        }

        /// <summary>
        /// Staff number that you can assign to cashiers.
        /// </summary>
        public string MemberNumber { get; set; }

        /// <summary>
        /// Wether the transaction is a regular Sales Transaction or editing of a Customer Order
        /// </summary>
        public bool IsEditingCustomerOrder { get; set; }

        /// <summary>
        /// Number of items scanned in Transaction
        /// </summary>
        public int ScannedItems { get; set; }

        /// <summary>
        /// Number of items had a price replg in Transaction
        /// </summary>
        public int OverridenPriceItems { get; set; }

        /// <summary>
        /// NOTE!!! This is an internal engine field provided to FinalizeTransaction core function
        /// to determine which logic to execute in order to handle an existing Customer Order - i.e.
        /// being edited with this log or cancelled (or other action)
        /// </summary>
        public bool IsCancellationReceipt { get; set; }

        /// <summary>
        /// NOTE!!! This is an internal engine field provided to FinalizeTransaction core function
        /// to determine whether to store an associated Customer Order or not, i.e. from Single Action
        /// or Standard Yield workflows.
        /// </summary>
        public bool HasReturns { get; set; }

        /// <summary>
        /// NOTE!!! This is an internal engine field provided to FinalizeTransaction core function
        /// to determine whether to store an associated Customer Order or not, i.e. from Single Action
        /// or Standard Yield workflows.
        /// </summary>
        public int IsFinishedOnHoldReceipt { get; set; }

        /// <summary>
        /// NOTE!!! This is an internal engine field provided to FinalizeTransaction core function
        /// to determine whether to store an associated Customer Order or not, i.e. from Single Action
        /// or Standard Yield workflows.
        /// </summary>
        public bool HasItemSales { get; set; }

        /// <summary>
        /// Store name with city, postal code and address kept as separate fields above.
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// OPTIONAL: Unique receipt-related serial number that ideally supports offline flows
        /// and must be provided at LineItemKey 0 in Barcode Elm
        /// </summary>
        public string Barcode { get; set; }

        public string TransactionNote { get; set; }

        /// <summary>
        /// OBSOLETE: This property is not possible to be mapped by the current PEF mapping model.
        /// CORE: Used to print a free defined bottom part of receipt/invoice
        /// </summary>
        public List<string> TrailerText { get; set; }

        /// <summary>
        /// Null when the sale is not booked to a project.
        /// </summary>
        public Project Project { get; set; }

        public string POSProduct { get; set; }

        public string POSVersion { get; set; }

        /// <summary>
        /// Price channel, with PriceStoreID naming the store whose prices apply.
        /// </summary>
        public string PriceChannel { get; set; }

        public Loyalty Loyalty { get; set; }

        /// <summary>
        /// All VAT under the RetailTransaction node
        /// </summary>
        public decimal TotalVat { get; set; }

        /// <summary>
        /// RetailTransaction VatGroups
        /// </summary>
        public List<VatGroup> VatGroups { get; set; }

        /// <summary>
        /// Not in use since year 2010
        /// </summary>
        public List<DiscountTotal> DiscountTotals { get; set; }

        /// <summary>
        /// Signature of the transaction; null when none is attached.
        /// </summary>
        public DigitalSignature DigitalSignature { get; set; }

        /// <summary>
        /// Audit info, stored in PEF
        /// </summary>
        public AuditInfo AuditInfo { get; set; }

        public StructuredNoteLineItem[] StructuredNotes { get; set; }

        public List<FunctionAuthorization> FunctionAuthorizations { get; set; }
        /// <summary>
        /// Gives a number that represents if it's the original receipt print (1) or a copy print (2).
        /// </summary>
        public int Revision { get; set; }

        /// <summary>
        /// Store Id that is set when the transaction sale resulted in a customer order that
        /// belongs to another store than the transaction itself.
        /// </summary>
        public string StoreIdToCreateCustomerOrdersIn { get; set; }

        public string PriceStoreID { get; set; }

        /// <summary>
        /// Not created by the constructor, so it is null until benefits are added.
        /// </summary>
        public List<MixMatchBenefit> MixMatchBenefits { get; set; }

        /// <summary>
        /// How a subtotal discount is applied for this transaction.
        /// </summary>
        public SubtotalDiscountBehavior SubtotalDiscountBehavior { get; set; }

        public string ShiftId { get; set; }

        /// <summary>
        /// OBSOLETE: Use CustomerOrderAction property on Line level instead, as this flag is set when the whole transaction contains a customer order line
        /// </summary>
        public bool IsCustomerOrder { get; set; }

        /// <summary>
        /// Control code that goes with ExternalPOSLogStorageID.
        /// </summary>
        public string ExternalPosLogStorageControlCode { get; set; }
    }
}

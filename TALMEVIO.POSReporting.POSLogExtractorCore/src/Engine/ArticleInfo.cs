using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains info about an article
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Scope = "type", Justification = "To keep in line with Contoso ERP")]
    public class ArticleInfo : LineInfo
    {
        /// <summary>
        /// Contains security item info
        /// </summary>
        [Obsolete("Use SecurityArticle.PayTerminalInfo instead.")]
        public PayTerminalInfo PayTerminalInfo
        {
            // Never throws when Security is unset; the obsolete getter yields null so older
            // readers of this flat property keep working without checking Security first.
            get
            {
                // Only a read-only view of Security. It has no setter, so the value can only be
                // changed through Security.PayTerminalInfo.
                if (Security != null)
                {
                    return Security.PayTerminalInfo;
                }
                return null;
            }
        }
        /// <summary>
        /// ID of articles group where this string belongs
        /// </summary>
        public string ArticleGroupId { get; set; }
        /// <summary>
        /// The name of this articles group
        /// </summary>
        public string ArticleGroupName { get; set; }
        /// <summary>
        /// Article type
        /// </summary>
        public string ArticleType { get; set; }
        /// <summary>
        /// Describes the article type (Sales,Service, SalesAndService)
        /// </summary>
        public string POSLogArticleType { get; set; }
        /// <summary>
        /// The type of price that is used
        /// </summary>
        public ArticlePriceType ArticlePriceType { get; set; }
        /// <summary>
        /// Determines if the price was manually entered
        /// </summary>
        public bool Manual { get; set; }
        /// <summary>
        /// The source of the discount of the article
        /// </summary>
        public PriceSource PriceSource { get; set; }
        /// <summary>
        /// The id of the article.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        public string ArticleID { get; set; }
        /// <summary>
        /// The id of the main article.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        public string MainArticleID { get; set; }
        /// <summary>
        /// The unit price of the article
        /// </summary>

        public decimal OriginalFaceAmount { get; set; }
        /// <summary>
        /// Quantity*Unitprice
        /// </summary>
        public decimal ExtendedAmount { get; set; }
        /// <summary>
        /// Extended amount rounded to main rounedd
        /// </summary>
        public decimal ExtendedAmountRounded { get; set; }
        /// <summary>
        /// Quantity of the article
        /// </summary>
        public decimal Quantity { get; set; }
        /// <summary>
        /// The percentage that includes VAT.
        /// </summary>
        public decimal VAT { get; set; }
        /// <summary>
        /// The amount of VAT.
        /// </summary>
        public decimal VatAmount { get; set; }
        /// <summary>
        /// The net cost (cost prise) of the article.
        /// </summary>
        public decimal NetCost { get; set; }
        /// <summary>
        /// The sum of all discounts applied
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// The bonus received from the article
        /// </summary>
        public int Bonus { get; set; }
        /// <summary>
        /// The type of discount, i.e. explanation to discount value
        /// </summary>
        public string DiscountType { get; set; }

        /// <summary>
        /// Determines whether or not article was tagged as a Nonsale
        /// </summary>
        public bool Nonsale { get; set; }

        /// <summary>
        /// Disallow any discounts on this line.
        /// </summary>
        public bool NoDiscount { get; set; }

        /// <summary>
        /// Determines if the article is damaged
        /// </summary>
        public bool Damaged { get; set; }
        /// <summary>
        /// Nonsale type
        /// </summary>
        public int NonsaleType { get; set; }
        /// <summary>
        /// 1: ItemNumber                            (order deliver)
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Reference", Justification = "To keep in line with Contoso ERP")]
        public string ItemOrderReference { get; set; }
        /// <summary>
        /// Reason code id
        /// </summary>
        public int? ReasonCode { get; set; }
        ///<summary>
        /// Reason code text
        ///</summary>
        public string ReasonText { get; set; }
        /// <summary>
        /// Action code id
        /// </summary>
        public int? ActionCode { get; set; }
        ///<summary>
        /// Action code text
        ///</summary>
        public string ActionText { get; set; }
        ///<summary>
        /// Type of reason code.
        ///</summary>
        public ReasonCodesTypes ReasonCodeType { get; set; }
        /// <summary>
        /// Amount.
        /// </summary>
        public int Amount { get; set; }
        /// <summary>
        /// CampaignTag of discount.
        /// </summary>
        public string CampaignTag { get; set; }
        /// <summary>
        /// External reference
        /// </summary>
        public string ExternalReference { get; set; }
        /// <summary>
        /// External reference 2
        /// </summary>
        public string ExternalReference2 { get; set; }
        /// <summary>
        /// Indicates whether this line was the last line related to deleting a larger order
        /// </summary>
        public bool DeletedIsLastRemaining { get; set; }
        /// <summary>
        /// Indicates whether this line was the last line registered related to deleting a larger order
        /// </summary>
        public bool DeletedIsLastRegistered { get; set; }
        /// <summary>
        /// Time when the line was deleted
        /// </summary>
        public DateTimeOffset? DeletedTimestamp { get; set; }
        /// <summary>
        /// OperatorID for the operator that deleted the array
        /// </summary>
        public string DeletedOperatorId { get; set; }
        /// <summary>
        /// The discount group type.
        /// </summary>
        public string DiscountGroupType { get; set; }
        /// <summary>
        /// The subtotal discount type.
        /// </summary>
        public string SubtotalDiscountType { get; set; }
        /// <summary>
        /// Denotes whether this line is an article bundle predefined.
        /// </summary>
        public bool IsArticleBundlePredefined { get; set; }
        /// <summary>
        /// The salesperson responsible for the sale
        /// </summary>
        public string Salesperson { get; set; }
        /// <summary>
        /// Indivdual number
        /// </summary>
        public string IndividualNumber { get; set; }
        /// <summary>
        /// Serial number 
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// Serial number type
        /// </summary>
        public string SerialNumberType { get; set; }
        /// <summary>
        /// Insurance id
        /// </summary>
        public string InsuranceID { get; set; }
        /// <summary>
        /// Campaign reference (external discounts)
        /// </summary>
        public string CampaignReference { get; set; }
        /// <summary>
        /// External sales reference
        /// </summary>
        public ExternalSaleReference ExternalSalesReference { get; set; }

        /// <summary>
        /// ID of article
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        public string OriginalArticleID { get; set; }
        /// <summary>
        /// ID of assortment
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        public string AssortmentID { get; set; }
        /// <summary>
        /// Vendor ID
        /// </summary>
        public string VendorID { get; set; }
        /// <summary>
        /// Kickback amount, prefab amount, negative for customer. Only relevant for certain Vendors
        /// </summary>
        public decimal KickbackAmount { get; set; }
        /// <summary>
        /// contains article's coupon info
        /// </summary>
        public List<CouponReference> CouponReferences { get; set; }
        /// <summary>
        /// if this articles contains coupon info
        /// </summary>
        public bool HasCouponReference { get; set; }
        /// <summary>
        /// EAN code that used in coupon
        /// </summary>
        public string CouponEanCode { get; set; }
        /// <summary>
        /// The ID of this article's bundle element
        /// </summary>
        public string BundleElementId { get; set; }
        /// <summary>
        /// The EAN code of this article's bundle 
        /// </summary>
        public string ArticleBundleEan { get; set; }
        /// <summary>
        /// The ID of this article's bundle
        /// </summary>
        public string ArticleBundleId { get; set; }
        /// <summary>
        /// The name of this article's bundle
        /// </summary>
        public string ArticleBundleName { get; set; }
        /// <summary>
        /// Info for fuel article
        /// </summary>
        public ArticleFuelInfo ArticleFuelInfo { get; set; }
        /// <summary>
        /// Set of applied discounts per line, without Subtotal discounts
        /// </summary>
        public List<Discount> Discounts { get; set; }
        /// <summary>
        /// Holds the discount group condition (Trigger).
        /// </summary>
        public List<DiscountGroupCondition> DiscountGroupCondition { get; set; }
        /// <summary>
        /// The special offer price eg. Alle voksen art for 300,- USD
        /// </summary>
        public decimal CampaignPrice { get; set; }
        /// <summary>
        /// NetCost in NormalPrice for Campaign_Sale
        /// </summary>
        public decimal NetCostNormalPrice { get; set; }
        /// <summary>
        /// Openprice/not EAN price
        /// </summary>
        public decimal NormalPrice { get; set; }

        /// <summary>
        /// ExpirationDateType, not undefined if Expired
        /// </summary>
        public ExpirationType ExpirationDateType { get; set; }

        /// <summary>
        /// Expiration date for removal of item
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// IsConcession
        /// </summary>
        public bool IsConcession { get; set; }

        /// <summary>
        /// The store where the gift card was sold
        /// </summary>
        [Obsolete("Use SecurityArticle.Reference.RetailStoreId instead.")]
        public string Security_RetailStoreID
        {
            // Needs both Security and Security.Reference, because either one can be null on a line
            // that is not a gift card. If either is missing the result is null, not an exception.
            get
            {
                if (Security != null && Security.Reference != null)
                {
                    return Security.Reference.RetailStoreID;
                }
                return null;
            }
        }

        /// <summary>
        /// The POS/register that sold the gift card
        /// </summary>
        [Obsolete("Use SecurityArticle.Reference.WorkstationId instead.")]
        public string Security_WorkStationID
        {
            // Same null guard as Security_RetailStoreID. When Security or its Reference is
            // missing, the result is null.
            get
            {
                if (Security != null && Security.Reference != null)
                {
                    return Security.Reference.WorkStationID;
                }
                return null;
            }
        }

        /// <summary>
        /// The transaction number creating the gift card
        /// </summary>
        [Obsolete("Use SecurityArticle.TransactionId instead.")]
        public string GiftCardTransactionID
        {
            // The result is null only when Security is null. If Security is present, its
            // TransactionId is passed through as is, including null.
            get
            {
                if (Security != null)
                {
                    return Security.TransactionId;
                }
                return null;
            }
        }

        /// <summary>
        /// The face value of the gift card.
        /// </summary>
        [Obsolete("Use SecurityArticle.FaceAmount.Amount instead.")]
        public decimal GiftCardFaceAmount
        {
            // Returns 0m rather than null because the property is a non-nullable decimal. A line
            // with no gift card therefore cannot be told apart from a card with a face amount of
            // zero.
            get
            {
                if (Security != null && Security.FaceAmount != null)
                {
                    return Security.FaceAmount.Amount;
                }

                return 0m;
            }
        }

        /// <summary>
        /// The currency code of the gift card.
        /// </summary>
        [Obsolete("Use SecurityArticle.FaceAmount.CurrencyCode instead.")]
        public string GiftCardFaceCurrencyCode
        {
            // Needs both Security and Security.FaceAmount. If either is missing the result is
            // null, even when a face amount of 0 would be reported above.
            get
            {
                if (Security != null && Security.FaceAmount != null)
                {
                    return Security.FaceAmount.CurrencyCode;
                }
                return null;
            }
        }

        /// <summary>
        /// Determines if the gift card has been committed on return
        /// </summary>
        [Obsolete("Use SecurityArticle.IsCommited instead.")]
        public bool IsCommited
        {
            // The && short-circuits, so when Security is null the result is false and
            // Security.IsCommited is never read.
            get
            {
                return Security != null && Security.IsCommited;
            }
        }

        /// <summary>
        /// GiftCard validated ok on sale.
        /// This does not neccessarily mean that the card was successfully redeemed,
        /// only that it was valid at employee discount = 0% at time of purchase.
        /// The validation should be similar to the tendertype validation rules for Item/Amount validation.
        /// Value can be None, Item or Amount.
        /// </summary>
        [Obsolete("Use SecurityArticle.Validated instead.")]
        public ValidationMode Validated
        {
            // Falls back to ValidationMode.None when there is no Security object, so a line
            // without a gift card reads as not validated.
            get
            {
                if (Security != null)
                {
                    return Security.Validated;
                }
                return ValidationMode.None;
            }
        }

        /// <summary>
        /// Security article type
        /// </summary>
        [Obsolete("Use SecurityArticle.SecurityType instead.")]
        public SecurityType SecurityArticleType
        {
            // Falls back to SecurityType.NA when Security is null, so callers always get an enum
            // value and never have to check for null.
            get
            {
                if (Security != null)
                {
                    return Security.SecurityType;
                }
                return SecurityType.NA;
            }
        }

        /// <summary>
        /// Article Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Article hortDescription
        /// </summary>
        public string ShortDescription { get; set; }

        /// <summary>
        /// GiftCard cardnumber
        /// </summary>
        [Obsolete("Use SecurityArticle.Reference.Number instead.")]
        public string GiftCardNumber
        {
            // Same null guard as the other Reference-based getters. The card number is null when
            // Security or its Reference is missing.
            get
            {
                if (Security != null && Security.Reference != null)
                {
                    return Security.Reference.Number;
                }
                return null;
            }
        }

        /// <summary>
        /// Used when a list of items is sold on a SingleUse card.
        /// </summary>
        [Obsolete("Use SecurityArticle.Reference.NumberRangeEnd instead.")]
        public string GiftCardNumberRangeEnd
        {
            // Null when Security or its Reference is missing. Otherwise it returns whatever
            // NumberRangeEnd holds, which may itself be null for a single card.
            get
            {
                if (Security != null && Security.Reference != null)
                {
                    return Security.Reference.NumberRangeEnd;
                }
                return null;
            }
        }

        /// <summary>
        /// GiftCard RecipiendId
        /// </summary>
        [Obsolete("Use SecurityArticle.Receipient.ReceipientId instead.")]
        public string GiftCardRecipientId
        {
            // Needs both Security and Security.Receipient. The value returned comes from
            // ReceiptientId, the member name as spelled on that type.
            get
            {
                if (Security != null && Security.Receipient != null)
                {
                    return Security.Receipient.ReceiptientId;
                }
                return null;
            }
        }

        /// <summary>
        /// Identifies the type of recipient ID associated with the gift card (an email address, a phone number, etc.).
        /// </summary>
        [Obsolete("Use SecurityArticle.Receipient.GiftCardRecipientIdType instead.")]
        public GiftCardRecipientIdType? GiftCardRecipientIdType
        {
            // Nullable on purpose, so that a missing Security or Receipient is reported as null
            // instead of a default enum value.
            get
            {
                if (Security != null && Security.Receipient != null)
                {
                    return Security.Receipient.GiftCardRecipientIdType;
                }
                return null;
            }
        }

        /// <summary>
        /// Keeps track of price changes
        /// Note that it's up to the client to determine the value that gets printed on the receipt as postro will log all changes with all reasons etc.
        /// Also must noted that the list COULD contain any number of items depending on how many changes that happened in one POS transaction (poslog line).
        /// </summary>
        public List<PriceChange> PriceChanges { get; set; }

        /// <summary>
        /// Info for gift receipt
        /// </summary>
        public GiftReceiptInfo GiftReceiptInfo { get; set; }

        /// <summary>
        /// Determines if status changed
        /// </summary>
        public bool StatusChanged { get; set; }

        /// <summary>
        /// Quantity (units) 
        /// </summary>
        public decimal Quantity_Units
        {
            // Always 1m, whatever the line holds, and it has no setter. Quantity_Amount and
            // Quantity carry the real quantity.
            get
            {
                return 1m;
            }
        }
        /// <summary>
        /// Quantity (amount)
        /// </summary>
        public decimal Quantity_Amount { get; set; }
        /// <summary>
        /// Quantity (unit of measure)
        /// </summary>
        public string Quantity_UnitOfMeasure { get; set; }

        /// <summary>
        /// UnitNetCost
        /// </summary>
        public decimal UnitNetCost { get; set; }

        /// <summary>
        /// Link sequence number (LinkedArticles)
        /// </summary>
        public int LinkSequenceNumber { get; set; }
        /// <summary>
        /// Type of link (LinkedArticles)
        /// </summary>
        public string ArticleLinkType { get; set; }

        /// <summary>
        /// Defines the current article as a production item - Production batch number
        /// </summary>
        public string ProductionBatchNumber { get; set; }

        /// <summary>
        /// Defines the current article as a production item - Production batch description
        /// </summary>
        public string ProductionBatchDescription { get; set; }

        /// <summary>
        /// Indicates whether this item contains an OpenPrice article
        /// </summary>
        public bool OpenPrice { get; set; }

        /// <summary>
        /// Determines how long the item is valid on layaway
        /// </summary>
        [Obsolete("DateTime returns different dates when run in different time zones. Can be a problem in Azure. Use DateTimeOffset instead.")]
        public DateTime? LayawayValidTo { get; set; }

        /// <summary>
        /// Determines how long the item is valid on layaway
        /// </summary>
        public DateTimeOffset? LayawayValidToOffset { get; set; }

        /// <summary>
        /// Indicates if the current line item is a negative item, for use with LayawayTransactions
        /// </summary>
        public bool IsNegativeItem { get; set; }

        /// <summary>
        /// Item number
        /// </summary>
        public string ItemNum { get; set; }

        /// <summary>
        /// UnitPrice of the item
        /// </summary>
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// Order quantity (amount)
        /// </summary>
        public decimal OrderQuantity_Amount { get; set; }
        /// <summary>
        /// Order quantity (units)
        /// </summary>
        public decimal OrderQuantity_Units { get { return 1m; } }

        /// <summary>
        /// Item warranty ticket number
        /// </summary>
        public string WarrantyId { get; set; }

        /// <summary>
        /// Campaign type id
        /// </summary>
        public string CampaignTypeId { get; set; }
        /// <summary>
        /// Color
        /// </summary>
        public string Color { get; set; }
        /// <summary>
        /// Code for the color 
        /// </summary>
        public string ColorCode { get; set; }
        /// <summary>
        ///  ID of the color
        /// </summary>
        public string ColorId { get; set; }
        /// <summary>
        /// Size
        /// </summary>
        public string Size { get; set; }
        /// <summary>
        /// ID for the model 
        /// </summary>
        public string ModelId { get; set; }
        /// <summary>
        /// Weight
        /// </summary>
        public decimal Weight { get; set; }
        /// <summary>
        /// Color as a textual description 
        /// </summary>
        public string DisplayColorText { get; set; }
        /// <summary>
        /// Text description for an article at this line that may have a different description than that shown in POS
        /// </summary>
        public string DisplayItemText { get; set; }
        /// <summary>
        /// Text description of size
        /// </summary>
        public string DisplaySizeText { get; set; }
        /// <summary>
        /// SubTotal discount for this line, only parts linked to this line.
        /// </summary>
        public decimal DiscountSubtotal { get; set; }
        /// <summary>
        /// Discount reason code id
        /// </summary>
        public int LineDiscountReasonCodeId { get; set; }
        /// <summary>
        /// Discount reason code text
        /// </summary>
        public string LineDiscountReasonCodeText { get; set; }
        /// <summary>
        /// Discount reason
        /// </summary>
        public string Reason { get; set; }
        /// <summary>
        /// The id of the customer order
        /// </summary>
        public string CustomerOrderID { get; set; }
        /// <summary>
        /// The Customer Order Line
        /// </summary>
        public string CustomerOrderLine { get; set; }
        /// <summary>
        /// The Customer Order source for the article with the above <see cref="CustomerOrderID"/>
        /// </summary>
        public string CustomerOrderSource { get; set; }
        /// <summary>
        /// Identifies if the article is an offer only
        /// </summary>
        public bool IsCustomerOrderOfferOnly { get; set; }
        /// <summary>
        /// Quantity ordered
        /// </summary>
        public decimal Quantity_Ordered { get; set; }
        /// <summary>
        /// Quantity being delivered at this moment
        /// </summary>
        public decimal Quantity_DeliveredNow { get; set; }
        /// <summary>
        /// Quantity already delivered
        /// </summary>
        public decimal Quantity_Delivered { get; set; }
        /// <summary>
        /// Quanitity to be Paid
        /// </summary>
        public decimal Quantity_Paid { get; set; }
        /// <summary>
        /// Quantity available stock level at time of ordering
        /// </summary>
        public decimal Quantity_AvailableStock { get; set; }
        /// <summary>
        /// Item order booking number.
        /// </summary>
        public int KitchenOrderNumber { get; set; }
        /// <summary>
        /// Right of return/deposit for this line
        /// </summary>
        public decimal Deposit { get; set; }
        /// <summary>
        /// Delivery information for this line
        /// </summary>
        public Delivery Delivery { get; set; }
        /// <summary>
        /// Delivery tracking information for this line
        /// </summary>
        public DeliveryTracking DeliveryTracking { get; set; }
        /// <summary>
        /// Security properties for giftcards or vouchers issued on this line
        /// </summary>
        public SecurityArticle Security { get; set; }
        /// <summary>
        /// Net cost markup percentage for this line
        /// </summary>
        public decimal? NetCostMarkupPercentage { get; set; }

        /// <summary>
        /// Indicates which bonus rules has been applied
        /// </summary>
        public List<DiscountGroup> BonusRules { get; set; }

        /// <summary>
        /// Identity times for price and article
        /// </summary>
        public IdentityTime IdentityTime { get; set; }
        /// <summary>
        /// Specifies the amount of the bonus as applied to the orginal amount or
        /// as determined by a campaign. For example, buy 5, get 500 bonus points
        /// would mean that a bonus amount of 500 would be in the log.

        /// </summary>
        public decimal? BonusRewardAmount { get; set; }

        /// <summary>
        /// Specifies the amount of the reward in credits for the given total amount and bonus applied.
        /// </summary>
        public decimal? BonusRewardPoints { get; set; }

        /// <summary>
        /// Value for cross-referencing the total bonus amount applied with the loyalty service.
        /// </summary>
        public string BonusRewardReference { get; set; }

        /// <summary>
        /// Specifies what bonus amount should be directly applied to the transaction in terms of a percentage only. 
        /// If the amount is specified it will be used as a maximum value for the point reward. 
        /// </summary>
        public BonusRewardPercent BonusRewardPercent { get; set; }

        /// <summary>
        /// Copies the Article class
        /// </summary>
        /// <returns></returns>
        public ArticleInfo Copy()
        {
            // Shallow copy. Reference members such as Security, Discounts, CouponReferences,
            // PriceChanges, Delivery and the other lists and objects are shared with the source,
            // so changing them through the copy also changes the original. Value-type members and
            // strings behave as independent copies.
            return (ArticleInfo)MemberwiseClone();
        }
    }
}

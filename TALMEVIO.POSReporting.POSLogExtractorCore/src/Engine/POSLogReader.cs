/*
 * Reads a POSLog XML element and turns its article line items into ArticleInfo records collected
 * in ArticlesData. The constructors store the XML, the reader options and a SafeExtract bound to
 * the fixed POSLog namespace. ReadPOSLogArticles first makes sure transaction data has been read,
 * then walks every Article under the line items and fills each record from required and optional
 * elements and from its parent line item. Stock and DepositRefund lines also gain discount rows,
 * and empty lines may be dropped. ReadPOSLogBase separately reads the log's Version attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Helper;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public partial class POSLogReader : IPOSLogReader
    {
        public const int SupportedVersion = 85;

        /// <summary>
        /// Built in the constructor with the reader's namespace. Its result is compared to null to
        /// tell whether an optional Type or Date value is present.
        /// </summary>
        private SafeExtract safeExtract;

        /// <summary>
        /// Starts as a default instance and is replaced by whatever the two-argument constructor
        /// passes in, null included. Its KeepOriginalArticleLines flag is read for every Stock or
        /// DepositRefund line.
        /// </summary>
        private POSLogReaderOptions poslogReaderOptions;

        private DateTime balanceDate;
        private DateTimeOffset balanceDateOffset;
        private string shiftId;
        private BalanceTransaction _balanceTransaction;
        private FlightInfo flightInfoData;
        /// <summary>
        /// While this is null, ReadPOSLogArticles calls ReadPOSLogTransaction before reading any
        /// lines. Once it is set, that step is skipped.
        /// </summary>
        private TransactionInfo tranInfo;

        /// <summary>
        /// Root element that every lookup in the reader starts from.
        /// </summary>
        private XElement POSLogXml { get; set; }

        /// <summary>
        /// Every element name below is qualified with this namespace, while attributes are read by
        /// their bare names. XNamespace values are atomized, so converting the same string on each
        /// access yields one shared instance.
        /// </summary>
        private XNamespace Ns => "http://www.bramevan.no/TALMEVIO/POSLog";

        public int Version { get; set; }

        /// <summary>
        /// ReadPOSLogArticles only appends to this list and removes entries it has just added. It
        /// never clears the list, so a second call adds the same lines again.
        /// </summary>
        public List<ArticleInfo> ArticlesData { get; } = new List<ArticleInfo>();

        private List<BalanceInfo> listBalances = new List<BalanceInfo>();

        private List<BalanceTender> _balanceTenders = new List<BalanceTender>();

        private List<ControlTransactionInfo> listControlTransactions = new List<ControlTransactionInfo>();

        private List<CouponInfo> couponData = new List<CouponInfo>();

        private List<CustomerInfo> listCustomer = new List<CustomerInfo>();

        private List<CustomerOrderInfo> listCustomerOrders = new List<CustomerOrderInfo>();

        private List<EndOfBusinessDayInfo> listEndOfBusinessDay = new List<EndOfBusinessDayInfo>();

        private List<KitchenOrderInfo> kitchenOrderData = new List<KitchenOrderInfo>();

        private List<ArticleInfo> listOrderArticles = new List<ArticleInfo>();

        private List<PackageInfo> listPackages = new List<PackageInfo>();

        private List<PaymentAuthorizationInfo> paymentAuthorizationData = new List<PaymentAuthorizationInfo>();

        private List<PaymentOnAccountInfo> listPaymentOnAccount = new List<PaymentOnAccountInfo>();

        /// <summary>
        /// Matches one bracketed segment that contains no inner brackets, such as "[123]" in "Ref
        /// [123] x". The characters below strip the brackets from such a match.
        /// </summary>
        private readonly Regex customerAccountPaymentReferenceRegex = new Regex(@"\[[^\[\]]*\]");

        private readonly char[] referenceTrimChars = new char[2]
        {
            '[',
            ']'
        };

        private List<SurveyInfo> listSurveys = new List<SurveyInfo>();

        private List<TenderInfo> listTenders = new List<TenderInfo>();

        private List<TenderControlInfo> listTenderControls = new List<TenderControlInfo>();

        /// <summary>
        /// Options start as defaults, and SafeExtract is bound to Ns here, so every constructor
        /// overload ends up with both set.
        /// </summary>
        public POSLogReader(XElement poslogXml)
        {
            POSLogXml = poslogXml;
            poslogReaderOptions = new POSLogReaderOptions();
            safeExtract = new SafeExtract(Ns);
        }

        /// <summary>
        /// Chains to the one-argument constructor first, then overwrites the default options with
        /// readerOptions exactly as given, without a null check.
        /// </summary>
        public POSLogReader(XElement poslogXml, POSLogReaderOptions readerOptions)
            : this(poslogXml)
        {
            poslogReaderOptions = readerOptions;
        }

        /// <summary>
        /// The namespace argument is ignored, because Ns is fixed.
        /// </summary>
        [Obsolete]
        public POSLogReader(XElement poslogXml, XNamespace noUseInSupplyingThis)
            : this(poslogXml)
        {
        }

        /// <summary>
        /// The POSLogTransaction child and its Version attribute must both exist, or a
        /// NullReferenceException is thrown. int.Parse throws FormatException when the value is not
        /// an integer.
        /// </summary>
        public void ReadPOSLogBase()
        {
            XElement poslogTransactionEl = POSLogXml.Element(Ns + "POSLogTransaction");
            Version = int.Parse(poslogTransactionEl.Attribute("Version").Value);
        }

        /// <summary>
        /// Delegates to the string ToDecimal extension. Prices are first passed through
        /// TrimDecimals before they reach it.
        /// </summary>
        public decimal ToDecimal(string value)
        {
            return value.ToDecimal();
        }

        /// <summary>
        /// Wraps the single flag in an options object, leaving every other option at its default.
        /// </summary>
        [Obsolete("Use ReadPosLogArticlesOptions overload instead.")]
        public void ReadPOSLogArticles(bool keepArticlesWithOnlyDeliveredNowQuantity = false)
        {
            ReadPOSLogArticles(new ReadPosLogArticlesOptions
            {
                KeepArticlesWithOnlyDeliveredNowQuantity = keepArticlesWithOnlyDeliveredNowQuantity
            });
        }

        public void ReadPOSLogArticles(ReadPosLogArticlesOptions options)
        {
            // Loads transaction-level data before any line is read, unless it was loaded earlier.
            if (tranInfo == null)
                ReadPOSLogTransaction();
            // If there are no line items, or no Article elements under them, the method returns
            // without adding anything.
            IEnumerable<XElement> lineItemsLines = GetLineItemsFromPOSLog(POSLogXml, Ns);
            if (lineItemsLines == null)
            {
                return;
            }
            // Articles are direct children of line item elements, so articleLine.Parent is the
            // line item that carries VoidFlag, Reason_LineItem, Action_LineItem and GroupLinks.
            IEnumerable<XElement> articleData = lineItemsLines.Elements(Ns + "Article");
            if (!articleData.Any())
            {
                return;
            }
            foreach (XElement articleLine in articleData)
            {
                ArticleInfo data = new ArticleInfo();

                LineInfoHelper.ExtractLineInfoData(data, articleLine, Ns);

                // A missing action is treated as "None", so only an explicit "Update" sets
                // StatusChanged.
                string customerOrderAction = (string.IsNullOrEmpty(data.CustomerOrderAction) ? "None" : data.CustomerOrderAction);
                // VoidFlag must exist on the parent line item. Convert.ToBoolean accepts "true" or
                // "false" in any letter case and throws on anything else.
                data.VoidFlag = Convert.ToBoolean(articleLine.Parent.Attribute("VoidFlag").Value);
                HandleArticleAttributes(data, articleLine);
                // FullDescription and Description are required, and a missing one throws
                // NullReferenceException.
                data.Description = articleLine.Element(Ns + "FullDescription").Value;
                data.ShortDescription = articleLine.Element(Ns + "Description").Value;

                data.StatusChanged = customerOrderAction == "Update";
                if (articleLine.Element(Ns + "Salesperson") != null)
                    data.Salesperson = articleLine.Element(Ns + "Salesperson").Value;
                if (articleLine.Element(Ns + "ArticleGroupID") != null)
                    data.ArticleGroupId = articleLine.Element(Ns + "ArticleGroupID").Value;
                if (articleLine.Element(Ns + "ArticleGroupName") != null)
                    data.ArticleGroupName = articleLine.Element(Ns + "ArticleGroupName").Value;
                // Each price is set only when its element exists, and keeps its default otherwise.
                if (articleLine.Element(Ns + "CampaignPrice") != null)
                    data.CampaignPrice = ToDecimal(articleLine.Element(Ns + "CampaignPrice").Value.TrimDecimals());
                if (articleLine.Element(Ns + "NetCostNormalPrice") != null)
                    data.NetCostNormalPrice = ToDecimal(articleLine.Element(Ns + "NetCostNormalPrice").Value.TrimDecimals());
                if (articleLine.Element(Ns + "NormalPrice") != null)
                    data.NormalPrice = ToDecimal(articleLine.Element(Ns + "NormalPrice").Value.TrimDecimals());

                // Without ArticleQuantities every quantity stays zero. The PaidNow amount becomes
                // the line's main Quantity.
                decimal quantity = 0.0M;
                if (articleLine.Elements(Ns + "ArticleQuantities").Any())
                {
                    quantity = GetQuantityAmount(articleLine, "PaidNow");
                    data.Quantity_UnitOfMeasure = GetQuantityUnitOfMeasure(articleLine, "PaidNow");
                    data.Quantity_Ordered = GetQuantityAmount(articleLine, "Ordered");
                    data.Quantity_DeliveredNow = GetQuantityAmount(articleLine, "DeliveredNow");
                    data.Quantity_Delivered = GetQuantityAmount(articleLine, "Delivered");
                    data.Quantity_Paid = GetQuantityAmount(articleLine, "Paid");
                    data.Quantity_AvailableStock = GetQuantityAmount(articleLine, "AvailableStock");

                    // OrderQuantity_Amount is set only when an Ordered quantity element exists.
                    // Otherwise it keeps its default, which the zero-line filter below tests.
                    if (articleLine.Elements(Ns + "ArticleQuantities").Elements(Ns + "Quantity_Article").Any(t => t.Attribute("Type").Value == "Ordered"))
                        data.OrderQuantity_Amount = GetQuantityAmount(articleLine, "Ordered");
                }


                data.Quantity = quantity;
                data.Quantity_Amount = quantity;
                // Values at or above int.MaxValue are clamped. Smaller values go through
                // Convert.ToInt32, which rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4.
                data.Amount = (quantity >= int.MaxValue ? int.MaxValue : Convert.ToInt32(quantity));

                // A voided line whose price was not handled skips everything below. It is
                // therefore never added to ArticlesData.
                HandleArticlePrice(data, articleLine, out var isPriceHandled);
                if (isPriceHandled || !data.VoidFlag)
                {
                    // NetCost is unit cost times the PaidNow quantity, for example 12.50 × 3 =
                    // 37.50.
                    data.UnitNetCost = ToDecimal(articleLine.Element(Ns + "NetCost").Value.TrimDecimals());
                    data.NetCost = data.UnitNetCost * data.Quantity;
                    data.VAT = ToDecimal(articleLine.Element(Ns + "ActualVAT").Value.TrimDecimals());
                    // VatAmount is zero when the element is absent. Its Amount text is converted
                    // without TrimDecimals, unlike the prices.
                    data.VatAmount = (articleLine.Elements(Ns + "VATAmount_Article").Any() ? ToDecimal(articleLine.Element(Ns + "VATAmount_Article").Element(Ns + "Amount").Value) : decimal.Zero);
                    data.ExpirationDateType = ExpirationType.None;
                    // Parsed with the current culture and used as the default when no
                    // ExpirationDate element exists.
                    data.ExpirationDate = DateTime.Parse("01.01.1900 00:00:00");
                    if (articleLine.Elements(Ns + "ExpirationDate").Any())
                    {
                        XElement expirationDateEl2 = articleLine.Elements(Ns + "ExpirationDate").First();
                        // A missing Type gives None. A missing Date gives DateTime.MinValue, and
                        // an unparsable Date falls back to the 1900 value passed in.
                        data.ExpirationDateType = ((safeExtract.ExtractElementOrAttribute(expirationDateEl2, "Type") == null) ? ExpirationType.None : expirationDateEl2.Attribute("Type").Value.ToEnum<ExpirationType>());
                        data.ExpirationDate = ((safeExtract.ExtractElementOrAttribute(expirationDateEl2, "Date") == null) ? DateTime.MinValue : safeExtract.ExtractElementOrAttribute(expirationDateEl2, "Date").ToDateTimeWithDefault(DateTime.Parse("01.01.1900 00:00:00")));
                    }
                    data.Bonus = 0;
                    // Bonus and Nonsale elements are required. Only the exact text "true" sets
                    // either flag.
                    if (articleLine.Element(Ns + "Bonus").Value == "true")
                        data.Bonus = 1;
                    if (articleLine.Element(Ns + "Nonsale").Value == "true")
                        data.Nonsale = true;
                    if (articleLine.Elements(Ns + "NonsaleType").Any())
                    {
                        int nonsaleType;
                        // A value that does not parse leaves nonsaleType at zero instead of
                        // throwing.
                        int.TryParse(articleLine.Element(Ns + "NonsaleType").Value, out nonsaleType);
                        data.NonsaleType = nonsaleType;
                    }
                    else
                    {
                        data.NonsaleType = 0;
                    }
                    // NoDiscount must be present and hold a valid boolean, or bool.Parse throws.
                    data.NoDiscount = bool.Parse(articleLine.Element(Ns + "NoDiscount").Value);
                    // Any line-level reason marks the line as a Return reason. Id must be an
                    // integer, while Text is optional.
                    if (articleLine.Parent.Elements(Ns + "Reason_LineItem").Any())
                    {
                        data.ReasonCode = int.Parse(articleLine.Parent.Element(Ns + "Reason_LineItem").Element(Ns + "Id").Value);
                        data.ReasonText = articleLine.Parent.Element(Ns + "Reason_LineItem").Element(Ns + "Text")?.Value;
                        data.ReasonCodeType = ReasonCodesTypes.Return;
                    }
                    // Action Id must parse as an integer, while its Text may be absent.
                    if (articleLine.Parent.Elements(Ns + "Action_LineItem").Any())
                    {
                        data.ActionCode = int.Parse(articleLine.Parent.Element(Ns + "Action_LineItem").Element(Ns + "Id").Value);
                        data.ActionText = articleLine.Parent.Element(Ns + "Action_LineItem").Element(Ns + "Text")?.Value;
                    }
                    // Only the first SerialNumber element is read, along with its optional Type.
                    if (articleLine.Elements(Ns + "SerialNumber").Any())
                    {
                        XElement elSerialNumber = articleLine.Elements(Ns + "SerialNumber").First();
                        data.SerialNumber = elSerialNumber.Value;
                        data.SerialNumberType = safeExtract.ExtractElementOrAttribute(elSerialNumber, "Type");
                    }
                    if (articleLine.Elements(Ns + "InsuranceId").Any())
                    {
                        XElement insuranceIdEl = articleLine.Elements(Ns + "InsuranceId").First();
                        data.InsuranceID = insuranceIdEl.Value;
                    }
                    if (articleLine.Elements(Ns + "IndividualID").Any())
                    {
                        data.IndividualNumber = articleLine.Elements(Ns + "IndividualID").First().Value;
                    }
                    if (articleLine.Elements(Ns + "ExternalReference").Any())
                    {
                        CreateExternalSalesReference(data, articleLine.Element(Ns + "ExternalReference"));
                    }
                    if (articleLine.Elements(Ns + "KickBackAmount").Any())
                    {
                        data.KickbackAmount = ToDecimal(articleLine.Element(Ns + "KickBackAmount").Value.TrimDecimals());
                    }
                    if (articleLine.Elements(Ns + "BonusRewardAmount").Any())
                    {
                        data.BonusRewardAmount = ToDecimal(articleLine.Element(Ns + "BonusRewardAmount").Value.TrimDecimals());
                    }
                    if (articleLine.Elements(Ns + "BonusRewardPoints").Any())
                    {
                        data.BonusRewardPoints = ToDecimal(articleLine.Element(Ns + "BonusRewardPoints").Value.TrimDecimals());
                    }
                    if (articleLine.Elements(Ns + "BonusRewardPercent").Any())
                    {
                        // The percent is stored only when both the Effect and the Value attributes
                        // are present.
                        BonusRewardPercentEffect? bonusRewardPercentEffect = articleLine.Element(Ns + "BonusRewardPercent")?.Attribute("Effect")?.Value.ToEnum<BonusRewardPercentEffect>();
                        string bonusRewardPercentValue = articleLine.Element(Ns + "BonusRewardPercent")?.Attribute("Value")?.Value.TrimDecimals();
                        if (bonusRewardPercentEffect != null && bonusRewardPercentValue != null)
                        {
                            data.BonusRewardPercent = new BonusRewardPercent(bonusRewardPercentEffect.Value, ToDecimal(bonusRewardPercentValue));
                        }
                    }
                    // ValidTo is read twice, once as a DateTime and once as a DateTimeOffset, so
                    // both forms come from the same text.
                    XElement giftReceiptEl = articleLine.Element(Ns + "GiftReceipt_Article");
                    if (giftReceiptEl != null)
                    {
                        data.GiftReceiptInfo = new GiftReceiptInfo
                        {
                            Number = giftReceiptEl.Element(Ns + "BarCode").Value,
                            ValidTo = DateTime.Parse(giftReceiptEl.Element(Ns + "ValidTo").Value),
                            ValidToOffset = DateTimeOffsetParser.Parse(giftReceiptEl.Element(Ns + "ValidTo").Value)
                        };
                    }
                    HandleArticleFuelInfo(data, articleLine);
                    HandleChangeLog(data, articleLine);
                    // Link types other than the four handled are ignored. A later link of the same
                    // type overwrites the fields set by an earlier one.
                    if (articleLine.Parent.Elements(Ns + "GroupLinks").Any())
                    {
                        foreach (XElement groupLink in articleLine.Parent.Element(Ns + "GroupLinks").Elements(Ns + "GroupLink"))
                        {
                            switch (groupLink.Attribute("Type").Value)
                            {
                                case "LinkItem":
                                    {
                                        // Only the Child side of a link is used. If this article
                                        // is the parent, nothing is set for the link.
                                        XElement articleLinkDetail = groupLink.Elements(Ns + "LinkArticleDetail").FirstOrDefault(e => e.Attribute("Relation").Value == "Child");
                                        if (articleLinkDetail == null)
                                        {
                                            break;
                                        }
                                        // LinkType falls back to an empty string, but
                                        // SequenceNumber is required and must be an integer.
                                        data.ArticleLinkType = (articleLinkDetail.Attributes("LinkType").Any() ? articleLinkDetail.Attribute("LinkType").Value : "");
                                        data.LinkSequenceNumber = int.Parse(articleLinkDetail.Attribute("SequenceNumber").Value);
                                        break;
                                    }
                                case "CustomerOrder":
                                    {
                                        // CustomerOrderLine is set even when no bundle is found.
                                        // In that case the order ID, source and offer flag are
                                        // left unset.
                                        data.CustomerOrderLine = groupLink.Element(Ns + "CustomerOrderDetail").Element(Ns + "CustomerOrderLine").Value;
                                        XElement customerOrderBundle = GetBundleForGroupLink(groupLink);
                                        if (customerOrderBundle == null)
                                        {
                                            break;
                                        }
                                        data.CustomerOrderID = customerOrderBundle.Elements(Ns + "CustomerOrders").First().Element(Ns + "CustomerOrder").Element(Ns + "CustomerOrderID").Value;
                                        List<XAttribute> customerOrderAttributes = customerOrderBundle.Elements(Ns + "CustomerOrders").First().Element(Ns + "CustomerOrder").Attributes().ToList();
                                        List<XAttribute> customerOrderSourceAttribute = customerOrderAttributes.Where((XAttribute cos) => cos.Name.LocalName == "CustomerOrderSource").ToList();
                                        if (customerOrderSourceAttribute.Any())
                                        {
                                            data.CustomerOrderSource = customerOrderSourceAttribute.First().Value;
                                        }
                                        // Single throws InvalidOperationException when the
                                        // IsOfferOnly attribute is absent.
                                        data.IsCustomerOrderOfferOnly = bool.Parse(customerOrderAttributes.Single((XAttribute a) => a.Name.LocalName == "IsOfferOnly").Value);
                                        break;
                                    }
                                case "ArticleBundle":
                                    {
                                        // BundleID is required even if no matching bundle is
                                        // found.
                                        string bundleId = groupLink.Attribute("BundleID").Value;
                                        XElement selectedBundle = GetBundleForGroupLink(groupLink);
                                        if (selectedBundle != null)
                                        {
                                            // Only the first ArticleBundles element is used.
                                            // Bundle EAN, ID and name are all set only when
                                            // ExternalReferenceEAN exists.
                                            XElement articleBundle = selectedBundle.Elements(Ns + "ArticleBundles")?.FirstOrDefault()?.Element(Ns + "ArticleBundle");
                                            XElement externalReferenceElement = articleBundle?.Element(Ns + "ExternalReferenceEAN");
                                            if (externalReferenceElement != null)
                                            {
                                                data.ArticleBundleEan = externalReferenceElement.Value;
                                                data.ArticleBundleId = bundleId;
                                                data.ArticleBundleName = articleBundle.Attribute("Name")?.Value;
                                            }
                                        }
                                        break;
                                    }
                                case "KitchenOrder":
                                    {
                                        // The kitchen order number is set only when the bundle
                                        // yields one.
                                        XElement kitchenOrderBundle = GetBundleForGroupLink(groupLink);
                                        if (kitchenOrderBundle != null)
                                        {
                                            int? kitchenOrderNumber = GetKitchenOrderNumberFromBundle(kitchenOrderBundle);
                                            if (kitchenOrderNumber.HasValue)
                                            {
                                                data.KitchenOrderNumber = kitchenOrderNumber.Value;
                                            }
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                    if (articleLine.Elements(Ns + "CouponReferences").Any())
                    {
                        // Each coupon reference under the article is recorded separately for this
                        // line.
                        foreach (XElement couponReference in articleLine.Elements(Ns + "CouponReferences").Elements(Ns + "CouponReference_Article"))
                        {
                            InsertCouponInfo(data, couponReference.Value);
                        }
                    }

                    HandleLineDelivery(data, articleLine);
                    HandleLineDeliveryTracking(data, articleLine);
                    HandleArticleDetails(data, articleLine);

                    // The main line is added before its discount rows, so they follow it in
                    // ArticlesData.
                    ArticlesData.Add(data);

                    // Only Stock and DepositRefund lines get discount rows and zero-line
                    // filtering. Service lines get only an ID, and every other type gets ID "NULL"
                    // with no discount.
                    if (data.ArticleType == "Stock" || data.ArticleType == "DepositRefund")
                    {
                        SetArticleId(data, articleLine);
                        data.VendorID = (articleLine.Elements(Ns + "VendorID").Any() ? articleLine.Element(Ns + "VendorID").Value : string.Empty);
                        data.AssortmentID = (articleLine.Elements(Ns + "AssortmentID").Any() ? articleLine.Element(Ns + "AssortmentID").Value : string.Empty);
                        // The returned rows are the discount lines for this article. They are
                        // indexed, counted and appended below.
                        var receivedArticles = ProcessDiscounts(data, articleLine.Element(Ns + "ArticleDiscounts"), articleLine.Element(Ns + "DiscountGroupConditions"), options.UseAggregationForDiscounts);

                        // Condition items are appended after the discount rows, so they also count
                        // toward the single-row merge check.
                        if (options.AddZeroDiscountArticlesForConditionItems)
                        {
                            var conditionItems = ProcessArticleDiscountGroupConditions(data, receivedArticles, articleLine.Element(Ns + "DiscountGroupConditions"));
                            receivedArticles.AddRange(conditionItems);
                        }

                        bool isSubtotalDiscountMerged = false;
                        // Exactly one Subtotal row with zero quantity, on a main line that has no
                        // discount of its own, is folded into the main line instead of being
                        // added. Example: a 10.00 subtotal row makes the main line's Discount
                        // 10.00 and its type Subtotal.
                        if (receivedArticles.Count == 1)
                        {
                            if (receivedArticles.First().DiscountType == Discounts.Subtotal.ToString())
                            {
                                if (data.DiscountType == Discounts.NoDiscount.ToString() && receivedArticles.First().Quantity == 0.0M)
                                {
                                    ArticleInfo subtotalDiscount = receivedArticles.First();
                                    data.DiscountType = Discounts.Subtotal.ToString();
                                    data.Discount = subtotalDiscount.Discount;
                                    data.ReasonCode = subtotalDiscount.ReasonCode;
                                    data.ReasonCodeType = subtotalDiscount.ReasonCodeType;
                                    data.SubtotalDiscountType = subtotalDiscount.SubtotalDiscountType;
                                    isSubtotalDiscountMerged = true;
                                }
                            }
                        }
                        if (!isSubtotalDiscountMerged)
                            ArticlesData.AddRange(receivedArticles);

                        // The checks read Discount after any merge, so a merged subtotal discount
                        // keeps the line.
                        bool isZeroQuantity = data.Quantity == decimal.Zero;
                        bool isPriceZero = decimal.Round(data.OriginalFaceAmount, 15) == decimal.Zero;
                        bool hasZeroDiscount = data.Discount == decimal.Zero;
                        // Removal is allowed only when neither original lines nor discount
                        // aggregation are requested.
                        bool shouldRemoveArticleLine = !poslogReaderOptions.KeepOriginalArticleLines && !options.UseAggregationForDiscounts;
                        // Each keep-option protects a zero line only when its quantity is
                        // non-zero. Example: with KeepArticlesWithOnlyDeliveredNowQuantity set and
                        // DeliveredNow 2, the line stays.
                        bool notFilterBasedOnDeliveredNowQuantity = !options.KeepArticlesWithOnlyDeliveredNowQuantity || data.Quantity_DeliveredNow == decimal.Zero;
                        bool notFilterBasedOnOrderedQuantity = !options.KeepArticlesWithOnlyOrderedQuantity || data.OrderQuantity_Amount == decimal.Zero;

                        if (isZeroQuantity && isPriceZero && hasZeroDiscount && shouldRemoveArticleLine
                            && notFilterBasedOnDeliveredNowQuantity
                            && notFilterBasedOnOrderedQuantity)
                        {
                            // These values are captured before removal so the first discount row
                            // can take them over.
                            decimal sourceNetCost = data.NetCost;
                            int sourceQuantity = data.Amount;
                            bool sourceManual = data.Manual;
                            int sourceBonus = data.Bonus;
                            // With KeepAllArticleLines, the main line is removed only when
                            // discount rows exist to replace it.
                            if (options.KeepAllArticleLines)
                            {
                                if (receivedArticles.Count > 0)
                                {
                                    ArticlesData.Remove(data);
                                }
                            }
                            else
                            {
                                ArticlesData.Remove(data);
                            }

                            // The first discount row inherits the removed line's bonus, amount,
                            // manual flag, quantities and delivery data.
                            if (receivedArticles.Count > 0)
                            {
                                ArticleInfo newData = receivedArticles.First();

                                // NetCost is copied only when it is non-zero at two decimals, so
                                // 0.004 is not copied.
                                if (Math.Round(sourceNetCost, 2) != 0.0M)
                                    newData.NetCost = sourceNetCost;

                                newData.Bonus = sourceBonus;
                                newData.Amount = sourceQuantity;
                                newData.Manual = sourceManual;

                                newData.Quantity_Ordered = data.Quantity_Ordered;
                                newData.Quantity_Paid = data.Quantity_Paid;
                                newData.Quantity_Delivered = data.Quantity_Delivered;
                                newData.Quantity_DeliveredNow = data.Quantity_DeliveredNow;
                                newData.DeliveryTracking = data.DeliveryTracking;
                                newData.Delivery = data.Delivery;
                            }
                        }
                    }
                    else if (data.ArticleType == "Service")
                    {
                        SetArticleId(data, articleLine);
                    }
                    else
                    {
                        data.ArticleID = "NULL";
                        data.Discount = 0.0M;
                        data.DiscountType = "NoDiscount";
                    }

                    // The steps from here run for every article type, after the discount handling.
                    HandleGiftCard(data, articleLine);
                    // Only the first Number and the first Description across all ProductionBatch
                    // elements are read.
                    XElement productionBacthNumberElement = articleLine.Elements(Ns + "ProductionBatch")?.Elements(Ns + "Number")?.FirstOrDefault();
                    XElement productionBacthDescriptionElement = articleLine.Elements(Ns + "ProductionBatch")?.Elements(Ns + "Description")?.FirstOrDefault();
                    if (productionBacthNumberElement != null)
                    {
                        data.ProductionBatchNumber = productionBacthNumberElement.Value;
                    }
                    if (productionBacthDescriptionElement != null)
                    {
                        data.ProductionBatchDescription = productionBacthDescriptionElement.Value;
                    }
                    // OpenPrice is required and must be a valid boolean.
                    data.OpenPrice = bool.Parse(articleLine.Element(Ns + "OpenPrice").Value);
                    if (articleLine.Element(Ns + "Layaway") != null)
                    {
                        // Layaway ValidTo is parsed into both date forms. The ValidTo child must
                        // exist whenever Layaway does.
                        data.LayawayValidTo = DateTime.Parse(articleLine.Element(Ns + "Layaway").Element(Ns + "ValidTo").Value);
                        data.LayawayValidToOffset = DateTimeOffsetParser.Parse(articleLine.Element(Ns + "Layaway").Element(Ns + "ValidTo").Value);
                    }
                    if (articleLine.Elements(Ns + "WarrantyText").Elements(Ns + "WarrantId").Any())
                    {
                        // Only the first WarrantId is kept.
                        data.WarrantyId = articleLine.Elements(Ns + "WarrantyText").Elements(Ns + "WarrantId").First().Value;
                    }
                    if (articleLine.Elements(Ns + "BonusRules").Any())
                    {
                        // BonusRules is replaced with a new list for every article that has
                        // BonusRules.
                        data.BonusRules = new List<DiscountGroup>();
                        IEnumerable<XElement> posLogDiscountGroups = GetDiscountGroupsFromPOSLog(POSLogXml, Ns);
                        foreach (XElement bonusRuleElement in articleLine.Elements(Ns + "BonusRules").Elements(Ns + "BonusRule"))
                        {
                            XAttribute bonusRuleId = bonusRuleElement.Attribute("DiscountGroupDatabaseId");
                            if (bonusRuleId != null && bonusRuleId.Value != null)
                            {
                                // Each referenced group must match exactly one discount group by
                                // DatabaseId. Single throws when there are none or several.
                                data.BonusRules.Add(posLogDiscountGroups.Where((XElement dg) => dg.Attribute("DatabaseId").Value == bonusRuleId.Value).Select(ReadDiscountGroup).Single());
                            }
                        }
                    }

                    HandleArticleDockingAreaDetails(articleLine, data);
                }
            }
            
        }
    }
}

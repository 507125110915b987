/*
 * Reads order article lines, packages and payment authorizations from the POSLog XML held in
 * POSLogXml under namespace Ns, and appends the results to the reader's lists, which the
 * properties here return directly. ReadPOSLogOrderArticles makes sure the transaction has been
 * read, then builds one ArticleInfo per Article element from the element and its parent LineItem.
 * For Stock and DepositRefund articles it also appends discount lines, and may fold a discount
 * into the article or drop the article line. ReadPOSLogPackages sums sorted package bundles into
 * one record per run of equal ID and direction. ReadPOSLogPaymentAuthorizations maps authorization
 * elements to nullable fields, and GetCoupons filters out voided coupons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Helper;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public partial class POSLogReader : IPOSLogReader
    {
        /// <summary>
        /// Returns an empty sequence when the POSLogTransaction has no RetailTransaction. The
        /// POSLogTransaction element itself must exist, because its Element result is dereferenced
        /// without a null check.
        /// </summary>
        private static IEnumerable<XElement> GetCoupons(XElement poslogXmlRoot, XNamespace ns)
        {
            var coupons = Enumerable.Empty<XElement>();

            if (poslogXmlRoot.Element(ns + "POSLogTransaction").Elements(ns + "RetailTransaction").Any())
            {
                // Collects the CouponReference texts of Coupon tenders that sit on line items
                // whose VoidFlag attribute is exactly "true". These are the coupon IDs that must
                // not be reported. The list may be empty.
                var voidedCoupons = poslogXmlRoot.Element(ns + "POSLogTransaction")?.Element(ns + "RetailTransaction")?.Element(ns + "LineItems")?.Elements(ns + "LineItem")?.Where(item => item.Attribute("VoidFlag")?.Value == "true")?.Elements(ns + "Tender")?.Where(tender => tender.Attribute("TenderType")?.Value == "Coupon")?.Elements(ns + "CouponReference_Tender")?.Elements(ns + "CouponReference")?.Select(reference => reference.Value)?.ToList();

                var regularCoupons = Enumerable.Empty<XElement>();
                
                // Coupons wins over RedeemedCoupons: when both are present, only the Coupon
                // children of Coupons are used. When neither is present, the result stays empty.
                if (poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "Coupons").Any())
                {
                    regularCoupons = poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "Coupons").Elements(ns + "Coupon");
                }
                else if (poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "RedeemedCoupons").Any())
                {
                    regularCoupons = poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "RedeemedCoupons").Elements(ns + "RedeemedCoupon");
                }

                // Without voided references, every regular coupon passes through unfiltered.
                if (voidedCoupons?.Count > 0)
                {
                    // Matches on the coupon's ID child. For example, voided ["C1"] and coupons C1
                    // and C2 leave only C2. A coupon without an ID yields null, which no reference
                    // string equals, so it is kept. The result is a deferred query and is
                    // re-evaluated on each enumeration.
                    coupons = regularCoupons.Where(c => !voidedCoupons.Contains(c.Element(ns + "ID")?.Value));
                }
                else 
                {
                    coupons = regularCoupons;
                }
            }

            return coupons;
        }

        /// <summary>
        /// Returns the live list that ReadPOSLogOrderArticles appends to, not a copy.
        /// </summary>
        public List<ArticleInfo> OrderArticlesData
        {
            get { return listOrderArticles; }
        }

        /// <summary>
        /// Appends one ArticleInfo per qualifying Article, plus its discount lines, to
        /// listOrderArticles. It never clears the list, so a second call appends the same lines
        /// again.
        /// </summary>
        public void ReadPOSLogOrderArticles()
        {
            // Only KeepAllArticleLines is set here; every other option keeps the default that
            // ReadPosLogArticlesOptions gives it.
            var readerOptions = new ReadPosLogArticlesOptions { KeepAllArticleLines = true };
            // The transaction header is read lazily on first use, so article reading can be called
            // on its own.
            if (tranInfo == null)
            {
                ReadPOSLogTransaction();
            }

            // Nothing is read when there are no line items or none of them holds an Article.
            IEnumerable<XElement> lineItems = GetLineItemsFromPOSLog(POSLogXml, Ns);
            if (lineItems == null)
                return;
            IEnumerable<XElement> articles = lineItems.Elements(Ns + "Article");
            if (articles.Count() == 0)
                return;

            foreach (XElement article in articles)
            {
                ArticleInfo artInfo = new ArticleInfo();
                LineInfoHelper.ExtractLineInfoData(artInfo, article, Ns);

                // A null or empty customer-order action is treated as "None", so StatusChanged
                // below becomes true only for "Update".
                var articleCustomerOrderAction = String.IsNullOrEmpty(artInfo.CustomerOrderAction) ? "None" : artInfo.CustomerOrderAction;

                // VoidFlag comes from the parent LineItem, not the Article. The attribute must
                // exist and hold a boolean string, or the conversion throws.
                artInfo.VoidFlag = Convert.ToBoolean(article.Parent.Attribute("VoidFlag").Value);

                HandleArticleAttributes(artInfo, article);

                // FullDescription and Description are required children, because their Value is
                // read without a null check.
                artInfo.Description = article.Element(Ns + "FullDescription").Value;

                artInfo.ShortDescription = article.Element(Ns + "Description").Value;

                artInfo.StatusChanged = articleCustomerOrderAction == "Update" ? true : false;

                if (article.Element(Ns + "Salesperson") != null)
                    artInfo.Salesperson = article.Element(Ns + "Salesperson").Value;

                if (article.Element(Ns + "ArticleGroupID") != null)
                    artInfo.ArticleGroupId = article.Element(Ns + "ArticleGroupID").Value;

                if (article.Element(Ns + "ArticleGroupName") != null)
                    artInfo.ArticleGroupName = article.Element(Ns + "ArticleGroupName").Value;

                // Prices go through TrimDecimals before ToDecimal, and an absent price element
                // leaves the field unchanged.
                if (article.Element(Ns + "CampaignPrice") != null)
                    artInfo.CampaignPrice = ToDecimal(article.Element(Ns + "CampaignPrice").Value.TrimDecimals());

                if (article.Element(Ns + "NetCostNormalPrice") != null)
                    artInfo.NetCostNormalPrice = ToDecimal(article.Element(Ns + "NetCostNormalPrice").Value.TrimDecimals());

                if (article.Element(Ns + "NormalPrice") != null)
                    artInfo.NormalPrice = ToDecimal(article.Element(Ns + "NormalPrice").Value.TrimDecimals());

                // Quantity stays zero when the article has no ArticleQuantities block.
                decimal quantity = new decimal(0.0);
                if (article.Elements(Ns + "ArticleQuantities").Any())
                {
                    // The PaidNow entry supplies the main quantity and its unit of measure; the
                    // other typed entries fill the per-stage quantity fields.
                    quantity = GetQuantityAmount(article,"PaidNow");
                    artInfo.Quantity_UnitOfMeasure = GetQuantityUnitOfMeasure(article, "PaidNow");
                    artInfo.Quantity_Ordered = GetQuantityAmount(article, "Ordered");
                    artInfo.Quantity_DeliveredNow = GetQuantityAmount(article, "DeliveredNow");
                    artInfo.Quantity_Delivered = GetQuantityAmount(article, "Delivered");
                    artInfo.Quantity_Paid = GetQuantityAmount(article, "Paid");
                    artInfo.Quantity_AvailableStock = GetQuantityAmount(article, "AvailableStock");
                    
                    // OrderQuantity_Amount is set only when an Ordered entry exists, so that the
                    // ordered-quantity rule further down can test it against zero. Every
                    // Quantity_Article inspected here needs a Type attribute.
                    if (article.Elements(Ns + "ArticleQuantities").Elements(Ns + "Quantity_Article").Where(t => t.Attribute("Type").Value == "Ordered").Any())
                    {
                        artInfo.OrderQuantity_Amount = GetQuantityAmount(article, "Ordered");
                    }
                }

                artInfo.Quantity = quantity;
                artInfo.Quantity_Amount = quantity;
                // Amount is the quantity clamped at int.MaxValue and otherwise rounded to the
                // nearest integer with ties to even, so 2.5 gives 2 and 3.5 gives 4. Only the
                // upper bound is clamped.
                artInfo.Amount = quantity >= int.MaxValue ? int.MaxValue : Convert.ToInt32(quantity);

                bool validPrice;
                // HandleArticlePrice reports through validPrice whether the line's price is
                // usable.
                HandleArticlePrice(artInfo, article, out validPrice);

                // Non-voided articles are always processed. A voided article is processed only
                // with a valid price; otherwise it is skipped and never added to the list.
                if (validPrice || !artInfo.VoidFlag)
                {
                    // NetCost and ActualVAT are required for processed articles.
                    artInfo.UnitNetCost = ToDecimal(article.Element(Ns + "NetCost").Value.TrimDecimals());
                    // Line net cost is unit cost times quantity, for example 12.50 × 3 = 37.50.
                    artInfo.NetCost = (artInfo.UnitNetCost * artInfo.Quantity);
                    artInfo.VAT = ToDecimal(article.Element(Ns + "ActualVAT").Value.TrimDecimals());
                    artInfo.VatAmount = article.Elements(Ns + "VATAmount_Article").Any()
                        ? ToDecimal(article.Element(Ns + "VATAmount_Article").Element(Ns + "Amount").Value)
                        : decimal.Zero;

                    artInfo.Bonus = 0;
                    // Bonus becomes 1 only for the exact text "true", so "True" gives 0. Nonsale
                    // likewise becomes true only for "true", and is otherwise left at its existing
                    // value.
                    if (article.Element(Ns + "Bonus").Value == "true")
                        artInfo.Bonus = 1;

                    if (article.Element(Ns + "Nonsale").Value == "true")
                        artInfo.Nonsale = true;

                    if (article.Elements(Ns + "NonsaleType").Any())
                    {
                        int nonsaleType = 0;
                        // A non-numeric NonsaleType leaves 0, because TryParse sets its out value
                        // to 0 on failure.
                        Int32.TryParse(article.Element(Ns + "NonsaleType").Value, out nonsaleType);
                        artInfo.NonsaleType = nonsaleType;
                    }
                    else
                        artInfo.NonsaleType = 0;

                    // Boolean.Parse accepts "true" or "false" in any letter case and throws on
                    // anything else or on a missing element.
                    artInfo.NoDiscount = Boolean.Parse(article.Element(Ns + "NoDiscount").Value);

                    // A reason on the parent line item marks the article as a return. Its Id must
                    // be an integer or int.Parse throws.
                    if (article.Parent.Elements(Ns + "Reason_LineItem").Any())
                    {
                        artInfo.ReasonCode = int.Parse(article.Parent.Element(Ns + "Reason_LineItem").Element(Ns + "Id").Value);
                        artInfo.ReasonCodeType = ReasonCodesTypes.Return;
                    }

                    if (article.Parent.Elements(Ns + "Action_LineItem").Any())
                    {
                        artInfo.ActionCode = int.Parse(article.Parent.Element(Ns + "Action_LineItem").Element(Ns + "Id").Value);
                    }

                    HandleChangeLog(artInfo, article);

                    // Each GroupLink type fills its own fields. A later link of the same type
                    // overwrites what an earlier one set.
                    if (article.Parent.Elements(Ns + "GroupLinks").Any())
                    {
                        foreach (var groupLink in article.Parent.Element(Ns + "GroupLinks").Elements(Ns + "GroupLink"))
                        {
                            var type = groupLink.Attribute("Type").Value;
                            switch (type)
                            {
                                case "LinkItem":
                                    {
                                        // Only the first LinkArticleDetail whose Relation is
                                        // "Child" is used; a missing LinkType becomes an empty
                                        // string.
                                        var linkArticleDetailElement =
                                            groupLink.Elements(Ns + "LinkArticleDetail")
                                                .Where(e => e.Attribute("Relation").Value == "Child")
                                                .FirstOrDefault();

                                        if (linkArticleDetailElement != null)
                                        {
                                            artInfo.ArticleLinkType = linkArticleDetailElement.Attributes("LinkType").Any()
                                                ? linkArticleDetailElement.Attribute("LinkType").Value
                                                : "";
                                            // SequenceNumber is required and must be an integer
                                            // once a child detail is found.
                                            artInfo.LinkSequenceNumber =
                                                int.Parse(linkArticleDetailElement.Attribute("SequenceNumber").Value);
                                        }

                                        break;
                                    }
                                case "CustomerOrder":
                                    {
                                        // CustomerOrderDetail and CustomerOrderLine must exist.
                                        // The order ID and source are read only when a matching
                                        // bundle is found.
                                        artInfo.CustomerOrderLine =
                                            groupLink.Element(Ns + "CustomerOrderDetail")
                                                .Element(Ns + "CustomerOrderLine")
                                                .Value;
                                        var bundle = GetBundleForGroupLink(groupLink);
                                        if (bundle != null)
                                        {
                                            // The order ID comes from the first CustomerOrders
                                            // element's CustomerOrder.
                                            artInfo.CustomerOrderID =
                                                bundle.Elements(Ns + "CustomerOrders")
                                                    .First()
                                                    .Element(Ns + "CustomerOrder")
                                                    .Element(Ns + "CustomerOrderID")
                                                    .Value;

                                            var customerOrder = bundle.Elements(Ns + "CustomerOrders").First().Element(Ns + "CustomerOrder");
                                            var customerOrderAttributes = customerOrder.Attributes().ToList();
                                            var customerOrderSourceAttributes = customerOrderAttributes.Where(cos => cos.Name.LocalName == "CustomerOrderSource").ToList();

                                            if (customerOrderSourceAttributes.Any())
                                            {
                                                artInfo.CustomerOrderSource = customerOrderSourceAttributes.First().Value;
                                            }

                                            // Exactly one attribute named IsOfferOnly must exist,
                                            // whatever its namespace. Single throws when there is
                                            // none or more than one, and bool.Parse throws on a
                                            // non-boolean value.
                                            artInfo.IsCustomerOrderOfferOnly = bool.Parse(customerOrderAttributes.Single(a => a.Name.LocalName == "IsOfferOnly").Value);
                                        }

                                        break;
                                    }
                                case "ArticleBundle":
                                    {
                                        // BundleID is read even when no bundle matches, so the
                                        // attribute is required.
                                        var bundleId = groupLink.Attribute("BundleID").Value;
                                        var bundle = GetBundleForGroupLink(groupLink);

                                        var articleBundle = bundle?.Elements(Ns + "ArticleBundles")?.FirstOrDefault()?.Element(Ns + "ArticleBundle");
                                        var ean = articleBundle?.Element(Ns + "ExternalReferenceEAN");

                                        // Bundle ID, EAN and name are set together, and only when
                                        // the bundle has an ExternalReferenceEAN.
                                        if (ean != null)
                                        {
                                            artInfo.ArticleBundleEan = ean.Value;
                                            artInfo.ArticleBundleId = bundleId;
                                            artInfo.ArticleBundleName = articleBundle.Attribute("Name")?.Value;
                                        }
                                        break;
                                    }
                                case "KitchenOrder":
                                    {
                                        var bundle = GetBundleForGroupLink(groupLink);
                                        if (bundle != null)
                                        {
                                            // The kitchen order number is set only when the bundle
                                            // yields one; otherwise the field keeps its value.
                                            var orderNumber = GetKitchenOrderNumberFromBundle(bundle);
                                            if (orderNumber.HasValue)
                                                artInfo.KitchenOrderNumber = orderNumber.Value;
                                        }
                                        break;
                                    }
                            }
                        }
                    }

                    HandleLineDelivery(artInfo, article);

                    HandleLineDeliveryTracking(artInfo, article);

                    // The article is added before its discounts, so its discount lines follow it
                    // in the list. The removal below relies on the article already being present.
                    this.listOrderArticles.Add(artInfo);

                    // Only Stock and DepositRefund articles get discount lines and may be merged
                    // or removed.
                    if (artInfo.ArticleType == "Stock" || artInfo.ArticleType == "DepositRefund")
                    {
                        SetArticleId(artInfo, article);

                        artInfo.VendorID = article.Elements(Ns + "VendorID").Any() ? article.Element(Ns + "VendorID").Value : string.Empty;

                        artInfo.AssortmentID = article.Elements(Ns + "AssortmentID").Any() ? article.Element(Ns + "AssortmentID").Value : string.Empty;

                        // ProcessDiscounts builds discount lines from ArticleDiscounts and
                        // DiscountGroupConditions. Aggregation also disables the removal rule
                        // below.
                        var artDiscounts = ProcessDiscounts(artInfo, article.Element(Ns + "ArticleDiscounts"), article.Element(Ns + "DiscountGroupConditions"), readerOptions.UseAggregationForDiscounts);

                        if (readerOptions.AddZeroDiscountArticlesForConditionItems)
                        {
                            var artConditionItems = ProcessArticleDiscountGroupConditions(artInfo, artDiscounts, article.Element(Ns + "DiscountGroupConditions"));
                            artDiscounts.AddRange(artConditionItems);
                        }

                        bool skipReAddArticleLine = false;

                        // A single Subtotal discount with zero quantity, on an article that has no
                        // discount of its own, is folded into the article line. Its amount, reason
                        // and subtotal type are copied, and the discount line is not added.
                        if (artDiscounts.Count() == 1)
                        {
                            if (artDiscounts.First().DiscountType == Discounts.Subtotal.ToString())
                            {
                                if (artInfo.DiscountType == Discounts.NoDiscount.ToString()
                                    && artDiscounts.First().Quantity == new decimal(0.0))
                                {
                                    var discount = artDiscounts.First();
                                    artInfo.DiscountType = Discounts.Subtotal.ToString();
                                    artInfo.Discount = discount.Discount;
                                    artInfo.ReasonCode = discount.ReasonCode;
                                    artInfo.ReasonCodeType = discount.ReasonCodeType;
                                    artInfo.SubtotalDiscountType = discount.SubtotalDiscountType;

                                    skipReAddArticleLine = true;
                                }
                            }
                        }

                        if (!skipReAddArticleLine)
                            listOrderArticles.AddRange(artDiscounts);

                        // The article line is dropped only when every condition holds: zero
                        // quantity, a face amount of zero at 15 decimals, no discount,
                        // KeepOriginalArticleLines off, aggregation off, and the delivered-now and
                        // ordered options allow it.
                        bool hasZeroAmount = artInfo.Quantity == decimal.Zero;
                        bool hasZeroOriginalFaceAmount = Math.Round(artInfo.OriginalFaceAmount, 15) == decimal.Zero;
                        bool hasNoDiscount = artInfo.Discount == decimal.Zero;
                        bool deleteOriginalArticle = !poslogReaderOptions.KeepOriginalArticleLines && !readerOptions.UseAggregationForDiscounts;
                        // With KeepArticlesWithOnlyDeliveredNowQuantity on, a nonzero DeliveredNow
                        // quantity keeps the article. The next line applies the same rule to
                        // OrderQuantity_Amount.
                        bool keepArticlesForDeliveredNowQuantity = !readerOptions.KeepArticlesWithOnlyDeliveredNowQuantity || artInfo.Quantity_DeliveredNow == decimal.Zero;
                        bool keepArticlesForOrderedQuantity = !readerOptions.KeepArticlesWithOnlyOrderedQuantity || artInfo.OrderQuantity_Amount == decimal.Zero;

                        if (hasZeroAmount && hasZeroOriginalFaceAmount && hasNoDiscount && deleteOriginalArticle && keepArticlesForDeliveredNowQuantity && keepArticlesForOrderedQuantity)
                        {
                            // These values are captured before removal so they can move to the
                            // first discount line.
                            decimal originivalNetCost = artInfo.NetCost;
                            Int32 originalAmount = artInfo.Amount;
                            bool originalManual = artInfo.Manual;
                            Int32 originalBonus = artInfo.Bonus;

                            // With KeepAllArticleLines, which is set true here, the article is
                            // removed only when discount lines exist to carry its data. Without
                            // that option it is removed regardless.
                            if (readerOptions.KeepAllArticleLines)
                            {
                                if (artDiscounts.Count > 0)
                                {
                                    listOrderArticles.Remove(artInfo);
                                }

                            }
                            else
                            {
                                listOrderArticles.Remove(artInfo);
                            }

                            // The first discount line inherits the article's counts, bonus, manual
                            // flag and delivery data, so they are not lost with the article line.
                            if (artDiscounts.Count > 0)
                            {
                                var discount = artDiscounts.First();

                                // Net cost is copied only when it is nonzero at two decimals; for
                                // example, 0.004 rounds to 0.00 and is not copied.
                                if (Math.Round(originivalNetCost, 2) != decimal.Zero)
                                {
                                    discount.NetCost = originivalNetCost;
                                }

                                discount.Bonus = originalBonus;
                                discount.Amount = originalAmount;
                                discount.Manual = originalManual;
                                discount.Quantity_Ordered = artInfo.Quantity_Ordered;
                                discount.Quantity_Paid = artInfo.Quantity_Paid;
                                discount.Quantity_Delivered = artInfo.Quantity_Delivered;
                                discount.Quantity_DeliveredNow = artInfo.Quantity_DeliveredNow;
                                discount.DeliveryTracking = artInfo.DeliveryTracking;
                                discount.Delivery = artInfo.Delivery;
                            }
                        }
                    }
                    else if (artInfo.ArticleType == "Service")
                    {
                        // Service articles get an ID but no discount processing.
                        SetArticleId(artInfo, article);
                    }
                    else
                    {
                        // Any other article type is reported with the literal ID "NULL" and no
                        // discount.
                        artInfo.ArticleID = "NULL";
                        artInfo.Discount = new decimal();
                        artInfo.DiscountType = Discounts.NoDiscount.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list filled by ReadPOSLogPackages.
        /// </summary>
        public List<PackageInfo> PackageData
        {
            get { return listPackages; }
        }

        /// <summary>
        /// Sums package bundles into PackageInfo records and appends them to listPackages without
        /// clearing it.
        /// </summary>
        public void ReadPOSLogPackages()
        {
            IEnumerable<XElement> packages = GetPackagesFromPOSLog(POSLogXml, Ns);

            if (packages == null)
                return;

            // Sorting by ExternalReferenceID makes equal IDs adjacent, because grouping below only
            // merges consecutive bundles. The sort is stable, so bundles with the same ID keep
            // document order; an ID seen as outbound, inbound, outbound gives three records.
            var orderdPackages = packages.OrderBy(p => (string)p.Element(Ns + "ExternalReferenceID"));

            PackageInfo packageInfo = null;
            foreach (XElement package in orderdPackages)
            {
                // ExternalReferenceID and Direction are required on every package.
                var packageId = package
                                    .Element(Ns + "ExternalReferenceID")
                                    .Value;
                var direction = package.Attribute("Direction")
                                    .Value
                                    .ToEnum<Direction>(); 

                decimal price = GetPriceElement(package, "Price_ArticleBundle");
                    // No null check here because price is a requirement
                decimal originalFaceAmount = price - GetPriceElement(package, "VATAmount_ArticleBundle");
                int quantity = 1; //inital quantity value before check for return orders
                decimal originalFaceCost = GetPriceElement(package, "NetCostAmount_ArticleBundle");

                // A new record starts whenever the ID or direction differs from the previous
                // bundle's; otherwise the bundle adds to the current record.
                if (packageInfo == null || (packageInfo != null && (packageInfo.PackageID != packageId || packageInfo.Direction != direction)))
                {
                    packageInfo = new PackageInfo();

                    packageInfo.Direction = direction;
                    packageInfo.PackageID = packageId;

                    this.listPackages.Add(packageInfo);
                }


                // Calculate the sums
                if (direction == Direction.Inbound)
                {
                    // Inbound bundles count negatively. An inbound price of 125 adds -125 and its
                    // quantity adds -1.
                    price *= -1;

                    originalFaceAmount *= -1;

                    quantity *= -1;

                    originalFaceCost *= -1;
                }

                // OriginalFaceAmount accumulates the gross price, while NetAmount accumulates
                // price minus VAT.
                packageInfo.OriginalFaceAmount += (price);
                packageInfo.NetAmount += (originalFaceAmount);
                packageInfo.Quantity += quantity;
                packageInfo.NetCost += originalFaceCost;
            }
        }

        /// <summary>
        /// Takes the first child with the given tag whose Type is "Amount" and returns its
        /// OriginalFaceAmount. First throws when no such child exists, so all three price tags are
        /// required.
        /// </summary>
        private decimal GetPriceElement(XElement package, string priceTypeTag)
        {
            return ToDecimal(package.Elements(Ns + priceTypeTag)
                .First(p => p.Attribute("Type").Value == "Amount")
                .Element(Ns + "OriginalFaceAmount")
                .Value.TrimDecimals());
        }

        /// <summary>
        /// Returns the live list filled by ReadPOSLogPaymentAuthorizations.
        /// </summary>
        public List<PaymentAuthorizationInfo> PaymentAuthorizationData => paymentAuthorizationData;

        /// <summary>
        /// Adds one PaymentAuthorizationInfo per authorization element. Missing or unparsable
        /// values become null instead of failing, except TenderType.
        /// </summary>
        public void ReadPOSLogPaymentAuthorizations()
        {
            var paymentAuthorizations = GetPaymentAuthorizations(POSLogXml, Ns);
            if (paymentAuthorizations == null || !paymentAuthorizations.Any())
                return;

            foreach (var paymentAuthorization in paymentAuthorizations)
            {
                var paymentAuthorizationInfo = new PaymentAuthorizationInfo();
                paymentAuthorizationInfo.AuthorizationReference = paymentAuthorization.SafeExtractValueFromAttribute("AuthorizationReference");
                // DateTimeOffset.TryParse uses the current culture, and an unparsable value gives
                // null.
                paymentAuthorizationInfo.AuthorizationDatetime = DateTimeOffset.TryParse(paymentAuthorization.SafeExtractValueFromAttribute("AuthorizationDatetime"), out var authDatetime) ? authDatetime : (DateTimeOffset?)null;
                // An empty or missing TenderType gives null. Any other value must name a
                // TenderType member in exact case, or Enum.Parse throws.
                paymentAuthorizationInfo.TenderType = string.IsNullOrEmpty((paymentAuthorization.SafeExtractValueFromAttribute("TenderType"))) ? (TenderType?)null : (TenderType)Enum.Parse(typeof(TenderType), paymentAuthorization.SafeExtractValueFromAttribute("TenderType"));
                paymentAuthorizationInfo.VoidFlag = bool.TryParse(paymentAuthorization.SafeExtractValueFromAttribute("VoidFlag"), out var voidFlag) ? voidFlag : (bool?)null;
                paymentAuthorizationInfo.PaymentMediaIdentifier = paymentAuthorization.SafeExtractValueFromAttribute("PaymentMediaIdentifier");
                paymentAuthorizationInfo.Amount = ExtractAmount(paymentAuthorization, Ns);
                paymentAuthorizationData.Add(paymentAuthorizationInfo);
            }
        }

        /// <summary>
        /// Returns null when there is no RetailTransaction or no PaymentAuthorizations block; the
        /// caller treats null and empty alike. The POSLogTransaction element must exist.
        /// </summary>
        private static IList<XElement> GetPaymentAuthorizations(XElement poslogXmlRoot, XNamespace ns)
        {
            if (!poslogXmlRoot.Element(ns + "POSLogTransaction").Elements(ns + "RetailTransaction").Any())
            {
                return null;
            }

            if (!poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "PaymentAuthorizations").Any())
            {
                return null;
            }

            return poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "PaymentAuthorizations").Elements(ns + "PaymentAuthorization").ToList();
        }

        /// <summary>
        /// Returns null when the element has no Amount child. Otherwise each field is read through
        /// the SafeExtract helpers, and an unparsable number or date becomes null.
        /// </summary>
        private static Amount ExtractAmount(XElement poslogXmlElement, XNamespace ns)
        {
            var amountXmlElement = poslogXmlElement.Element(ns + "Amount");
            if (amountXmlElement != null)
            {
                var amount = new Amount();
                amount.Type = amountXmlElement.SafeExtractValueFromAttribute("Type");
                // NumberStyles.Any with the invariant culture accepts signs, thousands separators
                // and currency symbols, so "1,234.50" parses as 1234.50.
                amount.AmountValue = decimal.TryParse(amountXmlElement.SafeExtractValueFromElement("Amount"), NumberStyles.Any, CultureInfo.InvariantCulture, out var amountValue) ? amountValue : default(decimal?);
                amount.CurrencyCode = amountXmlElement.SafeExtractValueFromAttribute("CurrencyCode");
                amount.CurrencyUpdateDate = DateTimeOffset.TryParse(amountXmlElement.SafeExtractValueFromElement("CurrencyUpdateDate"), out var currencyUpdateDate) ? currencyUpdateDate : (DateTimeOffset?)null;
                amount.OriginalFaceAmount = decimal.TryParse(amountXmlElement.SafeExtractValueFromElement("OriginalFaceAmount"), NumberStyles.Any, CultureInfo.InvariantCulture, out var originalFaceAmount) ? originalFaceAmount : default(decimal?);
                amount.ExchangeRate = decimal.TryParse(amountXmlElement.SafeExtractValueFromElement("ExchangeRate"), NumberStyles.Any, CultureInfo.InvariantCulture, out var exchangeRate) ? exchangeRate : default(decimal?);
                amount.ServiceCharge = decimal.TryParse(amountXmlElement.SafeExtractValueFromElement("ServiceCharge"), NumberStyles.Any, CultureInfo.InvariantCulture, out var serviceCharge) ? serviceCharge : default(decimal?);
                return amount;
            }

            return null;
        }

        /// <summary>
        /// Returns the reader's payment-on-account list instance directly, so callers see any later
        /// additions.
        /// </summary>
        public List<PaymentOnAccountInfo> PaymentOnAccountData
        {
            get { return listPaymentOnAccount; }
        }
    }
}

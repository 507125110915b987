/*
 * Reads one POSLog article element and its surrounding line, and copies what it finds into an
 * ArticleInfo: attributes, IDs, price amounts, gift card security data, price-change and delete
 * logs, detail, delivery, tracking, fuel and docking-area data, plus extra zero-value group
 * discount lines. Every method writes straight into the ArticleInfo it is given and reads shared
 * reader state: the Ns namespace, POSLogXml, TransactionData, tranInfo and safeExtract. Several
 * methods depend on values filled by others. The price handler reads VoidFlag, Direction and
 * Quantity. The gift card handler reads ArticleType, OriginalFaceAmount and Quantity. So those
 * fields must already be set when these run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public partial class POSLogReader : IPOSLogReader
    {
        #region Instantiation

        /// <summary>
        /// Builds extra "Group" discount lines with a zero discount, one for each
        /// DiscountGroupCondition whose BundleElementId is not already in discountArticleInfos. It
        /// returns only the new lines and does not add them to discountArticleInfos, so the caller
        /// has to merge them. A null conditions element gives an empty list.
        /// </summary>
        private List<ArticleInfo> ProcessArticleDiscountGroupConditions(ArticleInfo ai, List<ArticleInfo> discountArticleInfos, XElement discountGroupConditionsElement)
        {
            List<ArticleInfo> result = new List<ArticleInfo>();
            if (discountGroupConditionsElement == null)
            {
                return result;
            }

            // Conditions without a BundleElementId are filtered out here, so the Value read on the
            // next line always finds the element.
            foreach (XElement discountGroupConditionElement in discountGroupConditionsElement.Elements(Ns + "DiscountGroupCondition").Where(e => e.Element(Ns + "BundleElementId") != null))
            {
                string bundleElementId = discountGroupConditionElement.Element(Ns + "BundleElementId").Value;
                // The check looks only at discountArticleInfos and not at result, so two
                // conditions with the same new id each produce a line.
                if (!discountArticleInfos.Any(d => d.BundleElementId == bundleElementId))
                {
                    // Each new line starts as a copy of the article, and ProcessGroupInfo is then
                    // given the bundle id for that copy.
                    ArticleInfo d = CopyArticleToDiscountArticle(ai);
                    d.DiscountType = "Group";
                    d.Discount = 0;
                    ProcessGroupInfo(bundleElementId, d);
                    result.Add(d);
                }
            }

            return result;
        }

        /// <summary>
        /// Each ID falls back to an empty string when its element is absent, and takes the first
        /// element when several share a name. ItemNum comes from ArticleSupplierID.
        /// </summary>
        private void SetArticleId(ArticleInfo ai, XElement article)
        {
            ai.ArticleID = article.Elements(Ns + "ArticleID").Any() ? article.Element(Ns + "ArticleID").Value : string.Empty;
            ai.MainArticleID = article.Elements(Ns + "MainArticleID").Any() ? article.Element(Ns + "MainArticleID").Value : string.Empty;
            ai.ItemNum = article.Elements(Ns + "ArticleSupplierID").Any() ? article.Element(Ns + "ArticleSupplierID").Value : string.Empty;

            ai.OriginalArticleID = article.Elements(Ns + "OriginalArticleID").Any() ? article.Element(Ns + "OriginalArticleID").Value : string.Empty;
        }

        /// <summary>
        /// Returns the bundle whose BundleElementId attribute equals the link's BundleID attribute.
        /// It returns null when the link has no BundleID, when GetBundles finds nothing, or when no
        /// bundle matches. The bundle list is fetched again from POSLogXml on every call.
        /// </summary>
        private XElement GetBundleForGroupLink(XElement groupLink)
        {
            XAttribute bundleAttribute = groupLink.Attribute("BundleID");

            if (bundleAttribute == null)
            {
                return null;
            }

            string bundleId = bundleAttribute.Value;
            IList<XElement> bundles = GetBundles(POSLogXml, Ns);

            if (bundles == null || !bundles.Any())
            {
                return null;
            }

            return bundles.FirstOrDefault(e =>
            {
                var bundleElement = e.Attribute("BundleElementId");
                return bundleElement != null && bundleElement.Value == bundleId;
            });
        }

        private void CreateExternalSalesReference(ArticleInfo ai, XElement externalReference)
        {
            // ExternalProvider and ExternalReferenceId are required: reading Value on a missing
            // element throws a NullReferenceException.
            ai.ExternalSalesReference = new ExternalSaleReference
            {
                ExternalProvider = externalReference.Element(Ns + "ExternalProvider").Value,
                ExternalReferenceId = externalReference.Element(Ns + "ExternalReferenceId").Value
            };

            // Identificators is only assigned when ProductIdentificators exists. A
            // ProductIdentificators element with no children yields an empty list.
            if (externalReference.Element(Ns + "ProductIdentificators") != null)
            {
                ai.ExternalSalesReference.Identificators = new List<string>();

                foreach (var identificator in externalReference.Element(Ns + "ProductIdentificators").Elements(Ns + "ProductIdentificator"))
                {
                    ai.ExternalSalesReference.Identificators.Add(identificator.Value);
                }
            }
        }

        /// <summary>
        /// Only lines typed "GiftCard" that carry a Security_Article are touched. Any other article
        /// passes through unchanged.
        /// </summary>
        private void HandleGiftCard(ArticleInfo ai, XElement article)
        {
            if (ai.ArticleType == "GiftCard")
            {
                XElement securityArticle = article.Element(Ns + "Security_Article");

                if (securityArticle != null)
                {
                    ai.Security = new SecurityArticle();

                    SecurityArticleParser.ParseSecurityArticle(ai.Security, securityArticle, Ns);

                    // The type is refined in two steps. A TypeId above 1 marks the card as
                    // foreign, and a PayTerminalInfo element then overrides that with
                    // "GiftCardElectronic", because it is assigned later.
                    if (ai.Security.TypeId > 1)
                    {
                        ai.ArticleType = "GiftCardForeign";
                    }

                    XElement payTerminalInfo = securityArticle.Element(Ns + "PayTerminalInfo_SecurityArticle");

                    if (payTerminalInfo != null)
                    {
                        ai.Security.PayTerminalInfo = new PayTerminalInfo();

                        PayTerminalInfoParser.Parse(ai.Security.PayTerminalInfo, payTerminalInfo, Ns);

                        ai.ArticleType = "GiftCardElectronic";
                    }
                    // A gift card sold below its face value becomes a discount: face amount times
                    // quantity minus the charged amount. For example, face 50, quantity 1 and
                    // OriginalFaceAmount 45 give Discount 5 with type "Giftcard".
                    if (ai.Security.FaceAmount.Amount != ai.OriginalFaceAmount)
                    {
                        ai.Discount = ai.Security.FaceAmount.Amount * ai.Quantity - ai.OriginalFaceAmount;
                        ai.DiscountType = "Giftcard";
                    }

                    // The face amount replaces whatever UnitPrice was set before, including one
                    // read from ArticlePrices.
                    ai.UnitPrice = ai.Security.FaceAmount.Amount;
                }
            }
        }

        private void HandleChangeLog(ArticleInfo ai, XElement article)
        {
            // Change logs sit on the article's parent line element, not under the article itself.
            // If ChangeLogs is absent, no price or delete field is touched.
            XElement changeLogs = article.Parent.Element(Ns + "ChangeLogs");

            if (changeLogs != null)
            {
                // handle price changes
                var priceChanges = changeLogs.Elements(Ns + "ChangeLog").Where(e => e.Attribute("Type").Value == "Amount");
                if (priceChanges.Any())
                {
                    // The list is created as soon as any Amount log exists. It stays empty if none
                    // of those logs has both amounts.
                    ai.PriceChanges = new List<PriceChange>();
                    foreach (var item in priceChanges)
                    {
                        DateTimeOffset? createDate = item.Element(Ns + "Timestamp") != null ? DateTimeOffsetParser.Parse(item.Element(Ns + "Timestamp").Value) : (DateTimeOffset?)null;
                        var fromAmount = item.Element(Ns + "FromAmount_ChangeLog");
                        var toAmount = item.Element(Ns + "ToAmount_ChangeLog");
                        var reason = item.Element(Ns + "Reason_PriceOverride");
                        // OperatorID is required on every Amount log.
                        string operatorId = item.Element(Ns + "OperatorID").Value;

                        if (fromAmount != null && toAmount != null)
                        {
                            // The logged amounts are per unit and are scaled by
                            // GetDiscountQuantity(ai). For example, 9.99 with a quantity of 3 is
                            // stored as 29.97. The amounts are parsed with
                            // NumberFormatter.CustomFormat, not the current culture.
                            Money from = new Money(fromAmount.Element(Ns + "CurrencyCode").Value, decimal.Parse(fromAmount.Element(Ns + "OriginalFaceAmount").Value, NumberFormatter.CustomFormat) * GetDiscountQuantity(ai));
                            Money to = new Money(toAmount.Element(Ns + "CurrencyCode").Value, decimal.Parse(toAmount.Element(Ns + "OriginalFaceAmount").Value, NumberFormatter.CustomFormat) * GetDiscountQuantity(ai));

                            if (reason != null)
                            {
                                // The reason Id must be an integer, otherwise int.Parse throws.
                                // The reason Text is optional and may be null.
                                int reasonId = int.Parse(reason.Element(Ns + "Id").Value);
                                string text = reason.Element(Ns + "Text")?.Value;
                                ai.PriceChanges.Add(new PriceChange(from, to, createDate, reasonId, text, operatorId));
                            }
                            else
                            {
                                ai.PriceChanges.Add(new PriceChange(from, to, createDate, operatorId));
                            }
                        }
                    }
                }

                // Only the first "Deleted" log is used.
                var deleteLog = changeLogs.Elements(Ns + "ChangeLog").FirstOrDefault(e => e.Attribute("Type").Value == "Deleted");
                if (deleteLog != null)
                {
                    // A missing IsLastRemaining or IsLastRegistered attribute counts as false.
                    // Convert.ToBoolean accepts "true" or "false" in any letter case and throws on
                    // other text.
                    ai.DeletedIsLastRemaining = deleteLog.Attribute("IsLastRemaining") != null ? Convert.ToBoolean(deleteLog.Attribute("IsLastRemaining").Value) : false;
                    ai.DeletedIsLastRegistered = deleteLog.Attribute("IsLastRegistered") != null ? Convert.ToBoolean(deleteLog.Attribute("IsLastRegistered").Value) : false;
                    ai.DeletedTimestamp = deleteLog.Element(Ns + "Timestamp") != null ? DateTimeOffsetParser.Parse(deleteLog.Element(Ns + "Timestamp").Value) : (DateTimeOffset?)null;
                    ai.DeletedOperatorId = deleteLog.Element(Ns + "OperatorID") != null ? deleteLog.Element(Ns + "OperatorID").Value : null;
                }
                else
                {
                    // Without a delete log, only DeletedTimestamp is cleared. The other Deleted
                    // fields keep their earlier values.
                    ai.DeletedTimestamp = null;
                }
            }
        }

        private void HandleArticleDetails(ArticleInfo ai, XElement article)
        {
            XElement detailArticle = article.Element(Ns + "Detail_Article");

            // Without Detail_Article, all detail fields keep their current values.
            if (detailArticle == null)
            {
                return;
            }
            ai.Color = detailArticle.SafeExtractValueFromElement("Color");
            ai.ColorCode = detailArticle.SafeExtractValueFromElement("ColorCode");
            ai.ColorId = detailArticle.SafeExtractValueFromElement("ColorId");
            ai.Size = detailArticle.SafeExtractValueFromElement("Size");
            ai.ModelId = detailArticle.SafeExtractValueFromElement("ModelId");
            // Weight is the only detail field converted to a number, using the ToDecimal string
            // extension.
            ai.Weight = detailArticle.SafeExtractValueFromElement("Weight").ToDecimal();
            ai.DisplayColorText = detailArticle.SafeExtractValueFromElement("DisplayColorText");
            ai.DisplayItemText = detailArticle.SafeExtractValueFromElement("DisplayItemText");
            ai.DisplaySizeText = detailArticle.SafeExtractValueFromElement("DisplaySizeText");
        }

        private void HandleLineDelivery(ArticleInfo ai, XElement article)
        {
            // Delivery is always replaced by a new object, even when the article has no
            // Delivery_Article. Any earlier delivery data on ai is therefore dropped.
            ai.Delivery = new Delivery();
            if (article.Element(Ns + "Delivery_Article") != null)
            {
                var deliveryElement = article.Element(Ns + "Delivery_Article");

                if (deliveryElement.Element(Ns + "Type") != null)
                {
                    ai.Delivery.Type = deliveryElement.Element(Ns + "Type").Value.ToEnum<DeliveryType>();
                }

                // An empty ExpectedDeliveryDate is skipped. A non-empty one is parsed twice: once
                // as a plain DateTime (current culture) and once with its offset kept.
                if (deliveryElement.Element(Ns + "ExpectedDeliveryDate") != null &&
                    !string.IsNullOrEmpty(deliveryElement.Element(Ns + "ExpectedDeliveryDate").Value))
                {
                    ai.Delivery.DeliveryDate = DateTime.Parse(deliveryElement.Element(Ns + "ExpectedDeliveryDate").Value);
                    ai.Delivery.DeliveryDateOffset = DateTimeOffsetParser.Parse(deliveryElement.Element(Ns + "ExpectedDeliveryDate").Value);
                }

                ai.Delivery.PickingRetailStoreID = deliveryElement.SafeExtractValueFromElement("PickingStore");
            }
        }

        private void HandleLineDeliveryTracking(ArticleInfo ai, XElement article)
        {
            // Like delivery, the tracking object is always reset. Each field is then copied only
            // when its element exists, so absent fields keep the object's defaults.
            ai.DeliveryTracking = new DeliveryTracking();
            if (article.Element(Ns + "DeliveryTracking_Article") != null)
            {
                var deliveryTrakcingElement = article.Element(Ns + "DeliveryTracking_Article");

                if (deliveryTrakcingElement.Element(Ns + "ShipmentProgress") != null)
                {
                    ai.DeliveryTracking.ShippingProgress = deliveryTrakcingElement.Element(Ns + "ShipmentProgress").Value;
                }

                if (deliveryTrakcingElement.Element(Ns + "ExternalShipmentTrackingNumber") != null)
                {
                    ai.DeliveryTracking.ExternalShipmentTrackingNumber = deliveryTrakcingElement.Element(Ns + "ExternalShipmentTrackingNumber").Value;
                }

                if (deliveryTrakcingElement.Element(Ns + "PackageTrackingNumber") != null)
                {
                    ai.DeliveryTracking.PackageTrackingNumber = deliveryTrakcingElement.Element(Ns + "PackageTrackingNumber").Value;
                }

                if (deliveryTrakcingElement.Element(Ns + "ShipmentTrackingNumber") != null)
                {
                    ai.DeliveryTracking.ShipmentTrackingNumber = deliveryTrakcingElement.Element(Ns + "ShipmentTrackingNumber").Value;
                }

                if (deliveryTrakcingElement.Element(Ns + "ShipmentProvider") != null)
                {
                    ai.DeliveryTracking.ShipmentProvider = deliveryTrakcingElement.Element(Ns + "ShipmentProvider").Value;
                }

                if (deliveryTrakcingElement.Element(Ns + "StorageLocationNumber") != null)
                {
                    ai.DeliveryTracking.StorageLocationNumber = deliveryTrakcingElement.Element(Ns + "StorageLocationNumber").Value;
                }
            }
        }

        private void HandleArticlePrice(ArticleInfo ai, XElement article, out bool hasArticlePrice)
        {

            // When a customer order is being edited, the "Ordered" variants of the extended price
            // types are read instead of the plain ones.
            bool isOderEvent = TransactionData != null && TransactionData.IsEditingCustomerOrder;
            string extendedAmount = isOderEvent ? "ExtendedAmountOrdered" : "ExtendedAmount";
            string extendedAmountRounded = isOderEvent ? "ExtendedAmountOrderedRounded" : "ExtendedAmountRounded";

            XElement articlePrice = article.Element(Ns + "ArticlePrices");

            // No ArticlePrices element means no price: the out flag is false and amounts are left
            // untouched.
            if (articlePrice == null)
            {
                hasArticlePrice = false;
                return;
            }

            // Normal path: OriginalFaceAmount and ExtendedAmount both take the extended price, and
            // the currency comes from the transaction.
            if (articlePrice.Elements(Ns + "Prices_Article").Any(p => p.Attribute("Type").Value == extendedAmount))
            {
                ai.OriginalFaceAmount = ToDecimal(articlePrice.Elements(Ns + "Prices_Article").First(p => p.Attribute("Type").Value == extendedAmount).Element(Ns + "OriginalFaceAmount")
                                        .Value.TrimDecimals());
                ai.ExtendedAmount = ai.OriginalFaceAmount;

                if (articlePrice.Elements(Ns + "Prices_Article").Any(p => p.Attribute("Type").Value == extendedAmountRounded))
                {
                    ai.ExtendedAmountRounded = ToDecimal(articlePrice.Elements(Ns + "Prices_Article").First(p => p.Attribute("Type").Value == extendedAmountRounded).Element(Ns + "OriginalFaceAmount")
                                            .Value.TrimDecimals());
                }
                else
                {
                    // Without a rounded price, the extended amount is rounded to two places with
                    // Math.Round's default to-even rule. For example, 2.345 becomes 2.34.
                    ai.ExtendedAmountRounded = Math.Round(ai.OriginalFaceAmount, 2);
                }

                ai.CurrencyCode = tranInfo.CurrencyCode;
            }
            else if (!ai.VoidFlag)
            {
                XAttribute articleTypeAttr = article.Attribute("ArticleType");

                if (articleTypeAttr != null && articleTypeAttr.Value == "Deposit")
                {
                    // Deposits always fall back to the plain price types, even for order edits. On
                    // this path ExtendedAmount and CurrencyCode are not set, and First throws if
                    // no plain ExtendedAmount price exists.
                    extendedAmount = "ExtendedAmount";
                    extendedAmountRounded = "ExtendedAmountRounded";

                    ai.OriginalFaceAmount = ToDecimal(articlePrice.Elements(Ns + "Prices_Article").First(p => p.Attribute("Type").Value == extendedAmount).Element(Ns + "OriginalFaceAmount")
                                            .Value.TrimDecimals());

                    if (articlePrice.Elements(Ns + "Prices_Article").Any(p => p.Attribute("Type").Value == extendedAmountRounded))
                    {
                        ai.ExtendedAmountRounded = ToDecimal(articlePrice.Elements(Ns + "Prices_Article").First(p => p.Attribute("Type").Value == extendedAmountRounded).Element(Ns + "OriginalFaceAmount")
                                                                .Value.TrimDecimals());
                    }
                    else
                    {
                        ai.ExtendedAmountRounded = Math.Round(ai.OriginalFaceAmount, 2);
                    }
                }
                else
                {
                    throw new ExtractorCoreException("'" + extendedAmount + "' price type is not found, but line is not voided!");
                }
            }
            else
            {
                //the line is voided so this print does not have a unit price element
                hasArticlePrice = false;
                return;
            }

            // UnitPrice is optional. When absent, it keeps its earlier value.
            if (articlePrice.Elements(Ns + "Prices_Article").Any(p => p.Attribute("Type").Value == "UnitPrice"))
            {
                ai.UnitPrice = ToDecimal(articlePrice.Elements(Ns + "Prices_Article").First(p => p.Attribute("Type").Value == "UnitPrice").Element(Ns + "OriginalFaceAmount")
                                .Value.TrimDecimals());
            }

            // The ArticlePriceType attribute is required once a price was read.
            ai.ArticlePriceType = articlePrice.Attribute("ArticlePriceType").Value.ToEnum<ArticlePriceType>();
            // The sign is taken from UnitPrice before the return handling below, and UnitPrice
            // itself is never negated. So this flag reflects the price, not the direction.
            ai.IsNegativeItem = ai.UnitPrice < 0;

            // Returns store negative amounts and quantity. For example, 19.90 for 2 units becomes
            // -19.90 and -2. Running this method twice on the same ai would flip them back.
            if (ai.Direction == Direction.Return)
            {
                ai.OriginalFaceAmount *= -1;
                ai.ExtendedAmount *= -1;
                ai.ExtendedAmountRounded *= -1;
                ai.Quantity *= -1;
            }

            XAttribute attr = articlePrice.Attribute("IdentityTime");
            if (attr != null)
            {
                // IdentityTime is shared with HandleArticleAttributes. Whichever method finds its
                // attribute first creates the object, and each fills only its own pair of fields.
                if (ai.IdentityTime == null)
                {
                    ai.IdentityTime = new IdentityTime();
                }

                ai.IdentityTime.Price = DateTime.Parse(attr.Value);
                ai.IdentityTime.PriceOffset = DateTimeOffsetParser.Parse(attr.Value);
            }

            hasArticlePrice = true;
        }

        private void HandleArticleAttributes(ArticleInfo ai, XElement article)
        {
            // Direction, ArticleType, Damaged and Manual are required attributes; a missing one
            // throws.
            ai.Direction = article.Attribute("Direction").Value.ToEnum<Direction>();
            ai.ArticleType = article.Attribute("ArticleType").Value;
            ai.Damaged = Convert.ToBoolean(article.Attribute("Damaged").Value);
            // The raw type is kept separately because ArticleType can later be rewritten, for
            // example by the gift card handling.
            ai.POSLogArticleType = article.Attribute("ArticleType").Value;
            ai.Manual = Convert.ToBoolean(article.Attribute("Manual").Value);
            // PriceSource defaults to Database. An explicit PriceSource attribute wins; it is
            // parsed case-sensitively and throws on unknown names. Otherwise the
            // UserOverridenPrice flag decides.
            ai.PriceSource = PriceSource.Database;
            if (article.Attribute("PriceSource") != null)
            {
                ai.PriceSource = (PriceSource)Enum.Parse(typeof(PriceSource), article.Attribute("PriceSource").Value);
            }
            else if (article.Attribute("UserOverridenPrice") != null)
            {
                ai.PriceSource = Convert.ToBoolean(article.Attribute("UserOverridenPrice").Value) ? PriceSource.UserOverriden : PriceSource.Database;
            }
            if (article.Attribute("NetCostMarkupPercentage") != null)
            {
                // The markup percentage is only set when the attribute exists, and otherwise keeps
                // its current value.
                ai.NetCostMarkupPercentage = ToDecimal(article.Attribute("NetCostMarkupPercentage").Value.TrimDecimals());
            }

            XAttribute attr = article.Attribute("IdentityTime");
            if (attr != null)
            {
                if (ai.IdentityTime == null)
                {
                    ai.IdentityTime = new IdentityTime();
                }
                ai.IdentityTime.Article = DateTime.Parse(attr.Value);
                ai.IdentityTime.ArticleOffset = DateTimeOffsetParser.Parse(attr.Value);
            }

            // Only the exact text "true" sets the flag. Any other value leaves IsConcession as it
            // was, and nothing here resets it to false.
            if (article.Attribute("IsConcession") != null && article.Attribute("IsConcession").Value == "true")
            {
                ai.IsConcession = true;
            }
        }

        private void HandleArticleFuelInfo(ArticleInfo ai, XElement article)
        {
            // The fuel info is always reset. FuelingPointID and NozzleID are each copied only when
            // present.
            ai.ArticleFuelInfo = new ArticleFuelInfo();

            if (article.Element(Ns + "ArticleFuelInfo") != null)
            {
                var fuelInfoElement = article.Element(Ns + "ArticleFuelInfo");

                if (fuelInfoElement.Element(Ns + "FuelingPointID") != null)
                {
                    ai.ArticleFuelInfo.FuelingPointID = fuelInfoElement.Element(Ns + "FuelingPointID").Value;
                }

                if (fuelInfoElement.Element(Ns + "NozzleID") != null)
                {
                    ai.ArticleFuelInfo.NozzleID = fuelInfoElement.Element(Ns + "NozzleID").Value;
                }
            }
        }

        /// <summary>
        /// Only the first ArticleDockingAreaDetails element is used. The order number and line
        /// number are joined with a hyphen, so "A100" and "3" give "A100-3". Without the element,
        /// ItemOrderReference is left untouched.
        /// </summary>
        private void HandleArticleDockingAreaDetails(XElement article, ArticleInfo ai)
        {
            if (article.Elements(Ns + "ArticleDockingAreaDetails").Any())
            {
                var articleDockingAreaDetails = article.Elements(Ns + "ArticleDockingAreaDetails").First();
                var itemOrderNumber = safeExtract.ExtractElementOrAttribute(articleDockingAreaDetails, "ItemOrderNumber");
                var itemOrderLineNumber = safeExtract.ExtractElementOrAttribute(articleDockingAreaDetails, "ItemOrderLineNumber");
                ai.ItemOrderReference = itemOrderNumber + "-" + itemOrderLineNumber;
            }
        }
        #endregion

    }
}

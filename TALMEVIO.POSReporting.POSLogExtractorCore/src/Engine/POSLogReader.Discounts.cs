/*
 * Turns the discount markup of one POS log article into discount data on its ArticleInfo, and
 * returns extra ArticleInfo records that carry discounts as separate lines. ProcessDiscounts does
 * most of the work. It reads discount-group conditions, builds the article's Discount list, and
 * then either aggregates all active discounts onto the article or splits each one into its own
 * record. In the split case it subtracts each record's quantity and face amount from the article.
 * Discount groups and coupons are looked up in the shared POSLogXml under the namespace Ns through
 * ProcessGroupInfo, InsertCouponInfo and GetDiscountGroupByCouponId, and values are read through
 * safeExtract. The remaining members read price checks into ArticlesData and read article
 * quantities.
 */
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Helper;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using static System.Convert;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public partial class POSLogReader : IPOSLogReader
    {
        public List<ArticleInfo> ProcessDiscounts(ArticleInfo ai, XElement articleDiscountsElem, XElement articleDiscountConditionsElem, bool useAggregationForDiscounts)
        {
            List<ArticleInfo> additionalRecords = new List<ArticleInfo>();
            if (articleDiscountConditionsElem != null)
            {
                List<DiscountGroupCondition> disCondis = new List<DiscountGroupCondition>();
                // Only conditions that carry a BundleElementId are read; the others are skipped
                // silently.
                foreach (var disCondi in articleDiscountConditionsElem.Elements(Ns + "DiscountGroupCondition").Where(e => e.Element(Ns + "BundleElementId") != null))
                {
                    DiscountGroupCondition disCondiObj = new DiscountGroupCondition();
                    if (disCondi?.Element(Ns + "Quantity_DiscountGroupCondition") != null)
                    {
                        disCondiObj.Quantity = ToDecimal(safeExtract.ExtractElementOrAttribute(disCondi.Element(Ns + "Quantity_DiscountGroupCondition"), "Amount"));
                    }
                    var discountGroupId = disCondi.Element(Ns + "BundleElementId").Value;
                    // The copy is scratch only: ProcessGroupInfo fills it with campaign data, two
                    // of its references are kept on the condition, and the copy itself is never
                    // returned.
                    ArticleInfo discountGroupAI = CopyArticleToDiscountArticle(ai);
                    ProcessGroupInfo(discountGroupId, discountGroupAI);
                    disCondiObj.CampaignReference = discountGroupAI.CampaignReference;
                    disCondiObj.ExternalReference = discountGroupAI.ExternalReference;
                    disCondis.Add(disCondiObj);
                }
                // The condition list is replaced only when a conditions element was passed;
                // otherwise any earlier value on the article stays.
                ai.DiscountGroupCondition = disCondis;
            }

            // Conditions are already stored by this point, so an article without discounts still
            // keeps them; the returned list is then empty.
            if (articleDiscountsElem == null || !articleDiscountsElem.Elements(Ns + "Discount").Any())
            {
                ai.Discount = 0.0M;
                ai.DiscountType = Discounts.NoDiscount.ToString();
                return additionalRecords;
            }

            ai.Discount = 0.0M;
            ai.DiscountType = Discounts.NoDiscount.ToString();

            // Every Discount must have an IsActive attribute, and only the exact text "true"
            // counts as active.
            var activeDiscounts =
                articleDiscountsElem.Elements(Ns + "Discount").Where(d => d.Attribute("IsActive").Value == "true").ToList();
            // The comparer's order matters below: the first Line discount supplies the line reason
            // code, and split records are created and subtracted from the article in this order.
            activeDiscounts = activeDiscounts.OrderBy(o => o, new DiscountElementComparer()).ToList();

            // The unit price is taken from the ArticlePrices sibling of the discounts element;
            // without a UnitPrice entry the whole article fails with an exception.
            var unitPriceElem = articleDiscountsElem.Parent.Element(Ns + "ArticlePrices").Elements(Ns + "Prices_Article").FirstOrDefault(x => x.Attribute("Type").Value == PriceType.UnitPrice.ToString());
            if (unitPriceElem == null)
            {
                throw new System.ApplicationException("Unable to find unitPrice Element");
            }
            // The original unit price is the base of each split record's face amount.
            decimal amount = ToDecimal(unitPriceElem.Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());

            // articleQty may be negated in the ToRight branch, and ai.Quantity shrinks as records
            // are split off, so originalArticleQty keeps the starting value.
            decimal articleQty = ai.Quantity;
            decimal originalArticleQty = ai.Quantity;

            // Subtotal discounts are summed as amount times quantity; one with 2.50 and quantity 3
            // adds 7.50. A discount without a quantity counts as quantity 0 and adds nothing.
            var discountSubtotals = activeDiscounts.Where(x => x.Attribute("Type").Value == Discounts.Subtotal.ToString());
            decimal totalSumDiscount = 0.0M;
            if (discountSubtotals.Any())
            {
                foreach (XElement modifyDisc in discountSubtotals)
                {
                    decimal qty;
                    if (modifyDisc.Element(Ns + "Quantity_Discount") != null && safeExtract.ExtractElementOrAttribute(modifyDisc.Element(Ns + "Quantity_Discount"), "Amount") != null)
                    {
                        qty = ToDecimal(safeExtract.ExtractElementOrAttribute(modifyDisc.Element(Ns + "Quantity_Discount"), "Amount"));
                    }
                    else
                    {
                        qty = 0.0M;
                    }

                    totalSumDiscount += ToDecimal(modifyDisc.Element(Ns + "Amount_Discount").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals()) * qty;
                }
            }

            // Only the first active Line discount gives the article its line reason code;
            // int.Parse throws if the Id is not an integer.
            var detailLineDiscount = activeDiscounts.FirstOrDefault(x => x.Attribute("Type").Value == Discounts.Line.ToString());
            if (detailLineDiscount != null)
            {
                var reasonCodeElement = detailLineDiscount.Element(Ns + "Reason_Discount");
                if (reasonCodeElement != null)
                {
                    if (reasonCodeElement.Element(Ns + "Id") != null)
                    {
                        ai.LineDiscountReasonCodeId = int.Parse(reasonCodeElement.Element(Ns + "Id").Value);
                    }

                    if (reasonCodeElement.Element(Ns + "Text") != null)
                    {
                        ai.LineDiscountReasonCodeText = reasonCodeElement.Element(Ns + "Text").Value;
                    }
                }
            }

            List<Discount> discounts = new List<Discount>();
            // Discount groups are read once here and reused for every discount in the loop.
            List<XElement> discountGroups = GetDiscountGroupsFromPOSLog(POSLogXml, Ns).ToList();
            // The Discount list is built for every active discount, whichever reporting mode is
            // used below.
            foreach (XElement ord in activeDiscounts)
            {
                Discount disc = new Discount { Amount = 0 };

                if (ord.Element(Ns + "Amount_Discount") != null)
                {
                    XElement amountElem = ord.Element(Ns + "Amount_Discount").Element(Ns + "OriginalFaceAmount");
                    if (amountElem != null)
                    {
                        disc.Amount = ToDecimal(amountElem.Value.TrimDecimals());
                    }
                }

                if (ord.Element(Ns + "PercentValue") != null && !string.IsNullOrEmpty(ord.Element(Ns + "PercentValue").Value))
                {
                    disc.PercentValue = ToDecimal(ord.Element(Ns + "PercentValue").Value.TrimDecimals());
                }
                else
                {
                    disc.PercentValue = 0.0M;
                }

                if (ord.Element(Ns + "Quantity_Discount") != null && safeExtract.ExtractElementOrAttribute(ord.Element(Ns + "Quantity_Discount"), "Amount") != null)
                {
                    disc.Quantity = ToDecimal(safeExtract.ExtractElementOrAttribute(ord.Element(Ns + "Quantity_Discount"), "Amount"));
                }
                else
                {
                    disc.Quantity = 0.0M;
                }

                // Effect and Type are required attributes; a missing one throws before the
                // discount is added.
                disc.Effect = ord.Attribute("Effect").Value.ToEnum<DiscountEffect>();

                disc.Type = ord.Attribute("Type").Value.ToEnum<DiscountType>();

                if (ord.Attribute("Employee") != null)
                {
                    disc.Employee = ToBoolean(ord.Attribute("Employee").Value);
                }

                if (ord.Attribute("Internal") != null)
                {
                    disc.Internal = ToBoolean(ord.Attribute("Internal").Value);
                }

                var bundleElementId = ord.Element(Ns + "BundleElementId");
                if (bundleElementId != null)
                {
                    disc.DiscountGroup = ReadDiscountGroup(discountGroups.FirstOrDefault(dg => dg.Attribute("DatabaseId").Value == bundleElementId.Value));
                }

                // A discount without a resolved group gets the minimum date values as its identity
                // time.
                disc.IdentityTime = disc.DiscountGroup?.IdentityTime ?? System.DateTime.MinValue;
                disc.IdentityTimeOffset = disc.DiscountGroup?.IdentityTimeOffset ?? System.DateTimeOffset.MinValue;

                discounts.Add(disc);
            }

            ai.Discounts = discounts;

            // The flag is set when any coupon ID appears as a substring of a discount group's
            // ExternalReference; it is never reset to false here.
            if (GetCoupons(POSLogXml, Ns).Any(c => c.Element(Ns + "ID") != null && ai.Discounts.Any(d => d.DiscountGroup?.ExternalReference != null && d.DiscountGroup.ExternalReference.Contains(c.Element(Ns + "ID").Value))))
            {
                ai.HasCouponReference = true;
            }

            var poslog = POSLogXml.Element(Ns + "POSLogTransaction");

            // Aggregated mode: all active discounts, subtotal ones included, are summed into
            // ai.Discount and no extra records are made. For example, a line discount of 1.00 × 2
            // plus a subtotal discount of 0.50 × 2 gives a Discount of 3.00 and a DiscountSubtotal
            // of 1.00. This loop reads both the quantity and the amount of every discount
            // unconditionally.
            if (poslogReaderOptions.KeepOriginalArticleLines | useAggregationForDiscounts)
            {
                foreach (var ord in activeDiscounts)
                {
                    decimal qty = ToDecimal(safeExtract.ExtractElementOrAttribute(ord.Element(Ns + "Quantity_Discount"), "Amount").TrimDecimals());
                    decimal amo = ToDecimal(ord.Element(Ns + "Amount_Discount").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                    ai.Discount += qty * amo;
                }

                ai.DiscountSubtotal = totalSumDiscount;

                ai.DiscountType = Discounts.TotalDiscount.ToString();
            }
            else
            {
                // Split mode: each active discount becomes its own record in additionalRecords.
                foreach (var ord in activeDiscounts)
                {
                    decimal singleDisc = 0.0M;
                    // The quantity defaults to 1 for each discount that carries no
                    // Quantity_Discount amount.
                    decimal qty = 1.0M;
                    string type = ord.Attribute("Type").Value;

                    if (type.Equals(Discounts.Subtotal.ToString()))
                    {
                        // The campaign data is written onto the article itself, so the copy made
                        // below inherits it.
                        ProcessGroupInfo(ord, ai); // read campaignreference

                        if (ord.Element(Ns + "Quantity_Discount") != null && safeExtract.ExtractElementOrAttribute(ord.Element(Ns + "Quantity_Discount"), "Amount") != null)
                        {
                            qty = ToDecimal(safeExtract.ExtractElementOrAttribute(ord.Element(Ns + "Quantity_Discount"), "Amount").TrimDecimals());
                        }

                        ArticleInfo discountSubtotalArticle = CopyArticleToDiscountArticle(ai);
                        discountSubtotalArticle.DiscountType = Discounts.Subtotal.ToString();
                        // Only the first SubtotalDiscount of the transaction decides the customer
                        // subtotal type, whichever discount is being processed.
                        var subtotalDiscounts = poslog.Elements(Ns + "RetailTransaction").Elements(Ns + "SubtotalDiscounts").Elements(Ns + "SubtotalDiscount").ToArray();
                        if (subtotalDiscounts != null && (subtotalDiscounts.Any() && subtotalDiscounts[0].Attribute("Type").Value == "Customer"))
                        {
                            discountSubtotalArticle.SubtotalDiscountType = SubtotalDiscountTypes.CustomerDiscount.ToString();
                        }

                        // A subtotal record carries only the discount, amount × quantity, and no
                        // face amount. It does not reduce the article's quantity or face amount,
                        // and its NetCost stays zero.
                        discountSubtotalArticle.Discount = ToDecimal(ord.Element(Ns + "Amount_Discount").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals()) * qty;
                        discountSubtotalArticle.OriginalFaceAmount = 0.0M;

                        // The reason code comes from the first subtotal discount in the
                        // transaction that has one, not from this discount element.
                        var reasonCodeSubtotalDiscount = poslog.Elements(Ns + "RetailTransaction").Elements(Ns + "SubtotalDiscounts").Elements(Ns + "SubtotalDiscount").Elements(Ns + "Reason_SubtotalDiscount").FirstOrDefault();
                        if (reasonCodeSubtotalDiscount != null)
                        {
                            discountSubtotalArticle.ReasonCodeType = ReasonCodesTypes.Discount;
                            discountSubtotalArticle.ReasonCode = int.Parse(reasonCodeSubtotalDiscount.Element(Ns + "Id").Value);
                        }

                        if (ai.Direction == CalculationDirection.ToRight)
                        {
                            discountSubtotalArticle.Discount = discountSubtotalArticle.Discount * (-1);
                        }

                        additionalRecords.Add(discountSubtotalArticle);
                    }
                    else
                    {
                        string discType = ord.Attribute("Type").Value;

                        // An employee CustomerGroup discount is reported under its own type,
                        // Personal. A missing Employee attribute counts as a non-employee
                        // discount.
                        if (ord.Attribute("Type").Value == "CustomerGroup" && ord.Attribute("Employee")?.Value == "true")
                        {
                            discType = "Personal";
                        }

                        if (ord.Element(Ns + "Amount_Discount") != null)
                        {
                            XElement amountElem = ord.Element(Ns + "Amount_Discount").Element(Ns + "OriginalFaceAmount");
                            if (amountElem != null)
                            {
                                singleDisc = ToDecimal(amountElem.Value.TrimDecimals());
                            }
                        }

                        // Unlike the subtotal branch, this reads the quantity without first
                        // checking that Quantity_Discount exists.
                        if (safeExtract.ExtractElementOrAttribute(ord.Element(Ns + "Quantity_Discount"), "Amount") != null)
                        {
                            qty = ToDecimal(safeExtract.ExtractElementOrAttribute(ord.Element(Ns + "Quantity_Discount"), "Amount").TrimDecimals());
                        }

                        // An ArticleBundle amount is divided by the article quantity and
                        // multiplied back at the end of this branch. With an amount of 6 and a
                        // quantity of 3, the per-unit value is 2 and the line total is 6 again; a
                        // quantity of 0 gives 0.
                        if (discType == "ArticleBundle")
                        {
                            // This reads ai.Quantity as already reduced by earlier split records
                            // in this loop, falling back to Quantity_Ordered when it is zero.
                            qty = GetDiscountQuantity(ai);
                            if (qty == 0.0M)
                            {
                                singleDisc = 0.0M;
                            }
                            else
                            {
                                singleDisc = singleDisc / qty;
                            }

                            if (poslog.Elements(Ns + "RetailTransaction").Elements(Ns + "Bundles").Elements(Ns + "Bundle").Any(x => x.Attribute("Type").Value == "ArticleBundle"))
                            {
                                // The flag comes from the first ArticleBundle of the first bundle
                                // of type ArticleBundle; that element must have an IsPredefined
                                // attribute for the bool cast to succeed.
                                ai.IsArticleBundlePredefined = (bool)poslog.Elements(Ns + "RetailTransaction")
                                    .Elements(Ns + "Bundles")
                                    .Elements(Ns + "Bundle").First(x => x.Attribute("Type").Value == "ArticleBundle")
                                    .Elements(Ns + "ArticleBundles").Elements(Ns + "ArticleBundle").First().Attribute("IsPredefined");
                            }
                            else
                            {
                                ai.IsArticleBundlePredefined = false;
                            }
                        }

                        // singleDisc is now the total discount for qty units.
                        singleDisc = singleDisc * qty;
                        var reasonCodeType = ReasonCodesTypes.NoReasonCode;
                        int? reasonCode = null;
                        // A reason code already set on the article takes precedence over the
                        // discount's own. Line discounts map to LineDiscount and all others to Discount.
                        if (ai.ReasonCodeType == ReasonCodesTypes.NoReasonCode && ord.Elements(Ns + "Reason_Discount").Any())
                        {
                            // The choice between LineDiscount and Discount uses the original Type
                            // attribute, so a Personal discount still maps by its CustomerGroup
                            // type.
                            reasonCodeType = type == DiscountType.Line.ToString() ? ReasonCodesTypes.LineDiscount : ReasonCodesTypes.Discount;
                            if (ord.Element(Ns + "Reason_Discount").Element(Ns + "Id") != null)
                            {
                                reasonCode = int.Parse(ord.Element(Ns + "Reason_Discount").Element(Ns + "Id").Value);
                            }
                        }
                        else
                        {
                            reasonCodeType = ai.ReasonCodeType;
                            reasonCode = ai.ReasonCode;
                        }

                        ArticleInfo aiCopyDisc = CopyArticleToDiscountArticle(ai);
                        aiCopyDisc.DiscountType = discType;
                        // On ToRight the quantity is always made non-positive, and articleQty
                        // is the negated original article quantity. It therefore keeps one sign
                        // over successive discounts, and so does the subtotal share
                        // computed below.
                        if (ai.Direction == CalculationDirection.ToRight)
                        {
                            aiCopyDisc.Discount = -singleDisc;
                            aiCopyDisc.Quantity = qty < decimal.Zero ? qty : -qty;
                            articleQty = originalArticleQty * -1;
                        }
                        else
                        {
                            aiCopyDisc.Discount = singleDisc;
                            // Outside ToRight, the record takes a quantity only while the article
                            // still has a positive quantity left after earlier split records.
                            aiCopyDisc.Quantity = ai.Quantity > decimal.Zero ? qty : decimal.Zero;
                        }

                        aiCopyDisc.ReasonCode = reasonCode;
                        aiCopyDisc.ReasonCodeType = reasonCodeType;

                        // The subtotal discounts are spread over the article quantity. A total of
                        // 3.00 over 6 units gives 1.00 to a record of qty 2. No share is given
                        // when qty is not positive or when there is no article quantity to divide
                        // by.
                        decimal subTotalDiscToDivide = 0.0M;
                        if (qty > decimal.Zero && articleQty != decimal.Zero)
                        {
                            subTotalDiscToDivide = (totalSumDiscount / articleQty) * qty;
                        }

                        if (ai.Direction == CalculationDirection.ToRight)
                        {
                            // ToRight face amount, negated: with a unit price of 10, qty 2, a
                            // discount of 3 and a share of 1, the result is -(20 - 4) = -16.
                            aiCopyDisc.OriginalFaceAmount = ((amount * System.Math.Abs(qty)) - (singleDisc + subTotalDiscToDivide)) * -1;
                        }
                        else
                        {
                            // The same inputs give 20 - (3 + 1) = 16 here.
                            aiCopyDisc.OriginalFaceAmount = (amount * qty) - (singleDisc + subTotalDiscToDivide);
                        }

                        // On ToRight the record's net cost is forced to be non-positive, to match
                        // its negated quantity and amounts.
                        aiCopyDisc.NetCost = ai.UnitNetCost * qty;
                        if (ai.Direction == CalculationDirection.ToRight && aiCopyDisc.NetCost > decimal.Zero)
                        {
                            aiCopyDisc.NetCost = aiCopyDisc.NetCost * -1;
                        }

                        // Only CampaignPrice, Group and MemberPrice records get campaign and
                        // coupon data; the comparison uses discType, so Personal records never do.
                        if (discType == Discounts.CampaignPrice.ToString() || discType == Discounts.Group.ToString() || discType == Discounts.MemberPrice.ToString())
                        {
                            ProcessGroupInfo(ord, aiCopyDisc);
                        }
                        // The article keeps only what is not split off. An article with quantity 5
                        // and a record of quantity 2 leaves 3; on ToRight, -5 minus -2 leaves -3.
                        ai.OriginalFaceAmount -= aiCopyDisc.OriginalFaceAmount;
                        ai.Quantity -= aiCopyDisc.Quantity;

                        additionalRecords.Add(aiCopyDisc);
                    }
                }
            }

            // The article's net cost is reduced by the records' net cost; subtotal records and
            // aggregated mode contribute zero.
            if (activeDiscounts.Any())
            {
                decimal currentNetCost = ai.NetCost;
                decimal additionalNetCost = additionalRecords.Sum(v => v.NetCost);
                ai.NetCost = currentNetCost - additionalNetCost;
            }

            return additionalRecords;
        }

        /// <summary>
        /// Uses the ordered quantity when the current quantity is zero, so a bundle discount can
        /// still be spread over units.
        /// </summary>
        private static decimal GetDiscountQuantity(ArticleInfo ai)
        {
            if (ai.Quantity == 0.0M)
            {
                return ai.Quantity_Ordered;
            }

            return ai.Quantity;
        }

        /// <summary>
        /// Does nothing when the discount has no BundleElementId.
        /// </summary>
        private void ProcessGroupInfo(XElement discount, ArticleInfo aiCopy)
        {
            if (discount.Elements(Ns + "BundleElementId").Any())
            {
                ProcessGroupInfo(discount.Element(Ns + "BundleElementId").Value, aiCopy);
            }
        }

        /// <summary>
        /// Copies the attributes of the discount group whose DatabaseId matches onto aiCopy and
        /// then adds a matching coupon's EAN code. The coupon lookup runs even when no group
        /// matches. The group list is queried again on every call.
        /// </summary>
        private void ProcessGroupInfo(string bundleElementId, ArticleInfo aiCopy)
        {
            var discountGroup = GetDiscountGroupsFromPOSLog(POSLogXml, Ns).ToList().FirstOrDefault(dg => dg.Attribute("DatabaseId").Value == bundleElementId);
            if (discountGroup != null)
            {
                aiCopy.BundleElementId = discountGroup.Attribute("DatabaseId").Value;
                aiCopy.DiscountGroupType = discountGroup.Attribute("Type").Value;
                // A matching group must have an ExternalReference attribute; it also serves as the
                // CampaignTag when no CampaignTag attribute exists.
                aiCopy.ExternalReference = discountGroup.Attribute("ExternalReference").Value;
                aiCopy.ExternalReference2 = discountGroup.Attribute("ExternalReference2")?.Value;
                if (discountGroup.Attribute("CampaignTag") == null)
                {
                    aiCopy.CampaignTag = discountGroup.Attribute("ExternalReference").Value;
                }
                else
                {
                    aiCopy.CampaignTag = discountGroup.Attribute("CampaignTag").Value;
                }

                // CampaignReference and CampaignTypeId overwrite existing values only when the
                // group has non-empty ones.
                if (discountGroup.Attribute("CampaignReference") != null && !string.IsNullOrEmpty(discountGroup.Attribute("CampaignReference").Value))
                {
                    aiCopy.CampaignReference = discountGroup.Attribute("CampaignReference").Value;
                }

                if (discountGroup.Attribute("CampaignTypeId") != null && !string.IsNullOrEmpty(discountGroup.Attribute("CampaignTypeId").Value))
                {
                    aiCopy.CampaignTypeId = discountGroup.Attribute("CampaignTypeId").Value;
                }
            }

            var retailTransactionCoupons = GetCoupons(POSLogXml, Ns);
            if (retailTransactionCoupons != null)
            {
                var coupons = retailTransactionCoupons.Where(c => (c.Element(Ns + "BundleId") != null));
                if (coupons.Any())
                {
                    // The coupon is matched by its BundleId against the same id used for the
                    // group; when several match, the first one wins.
                    var coupon = coupons.FirstOrDefault(c => c.Element(Ns + "BundleId") != null && c.Element(Ns + "BundleId").Value == bundleElementId);
                    if (coupon != null && coupon.Element(Ns + "EANCode") != null)
                    {
                        aiCopy.CouponEanCode = coupon.Element(Ns + "EANCode").Value;
                    }
                }
            }
        }

        /// <summary>
        /// Each PriceCheck line with a non-empty EAN is added to ArticlesData as a voided Lookup
        /// article; lines without an EAN are skipped, and nothing happens when the log has no line
        /// items.
        /// </summary>
        public void ReadPOSLogPriceChecks()
        {
            var lineItemElements = GetLineItemsFromPOSLog(POSLogXml, Ns);

            if (lineItemElements == null)
            {
                return;
            }

            var priceChecks = lineItemElements.Elements(Ns + "PriceCheck").ToArray();
            if (priceChecks != null && priceChecks.Any())
            {
                foreach (var priceCheck in priceChecks)
                {
                    var ean = priceCheck.Attribute("EAN");
                    if (ean != null && !string.IsNullOrEmpty(ean.Value))
                    {
                        var ai = new ArticleInfo { ArticleType = ArticleType.Lookup.ToString(), ArticleID = ean.Value };

                        LineInfoHelper.ExtractLineInfoData(ai, priceCheck, Ns);
                        ai.VoidFlag = true;
                        ArticlesData.Add(ai);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same listBalances instance, so callers see later changes to it.
        /// </summary>
        public List<BalanceInfo> BalanceData
        {
            get { return listBalances; }
        }

        /// <summary>
        /// The copy keeps the article's identifying and campaign data but zeroes every amount,
        /// quantity and net cost, so a discount record carries only the values set by its caller.
        /// It is marked as manual with a database price source.
        /// </summary>
        private static ArticleInfo CopyArticleToDiscountArticle(ArticleInfo ai)
        {
            ArticleInfo discountArticle = ai.Copy();
            discountArticle.Manual = true;
            discountArticle.PriceSource = PriceSource.Database;
            discountArticle.Bonus = ai.Bonus;
            discountArticle.Amount = 0;
            discountArticle.OriginalFaceAmount = 0.0M;
            discountArticle.Quantity = 0.0M;
            discountArticle.NetCost = 0.0M;
            discountArticle.Quantity_Ordered = 0.0M;
            discountArticle.Quantity_Paid = 0.0M;
            discountArticle.Quantity_Delivered = 0.0M;
            discountArticle.Quantity_DeliveredNow = 0.0M;
            return discountArticle;
        }

        /// <summary>
        /// Returns 0 when the article has no quantity of the given type; the ArticleQuantities
        /// element itself must exist.
        /// </summary>
        private decimal GetQuantityAmount(XElement article, string quantityType)
        {
            var quantityElement =
                article.Element(Ns + "ArticleQuantities").Elements(Ns + "Quantity_Article")
                    .FirstOrDefault(p => p.Attribute("Type").Value == quantityType);

            if (quantityElement != null)
            {
                return ToDecimal(safeExtract.ExtractElementOrAttribute(quantityElement, "Amount").TrimDecimals());
            }

            return 0.0M;
        }

        /// <summary>
        /// Unlike GetQuantityAmount, this throws when no quantity of the given type exists.
        /// </summary>
        private string GetQuantityUnitOfMeasure(XElement article, string quantityType)
        {
            return safeExtract.ExtractElementOrAttribute(article.Element(Ns + "ArticleQuantities").Elements(Ns + "Quantity_Article")
                .First(p => p.Attribute("Type").Value == quantityType), "UnitOfMeasureCode");
        }

        /// <summary>
        /// Appends one CouponReference for the coupon whose ID equals referenceId, creating the
        /// list on first use. Repeated calls with the same id add repeated entries. Nothing is
        /// added when the id is empty or no coupon matches.
        /// </summary>
        private void InsertCouponInfo(ArticleInfo ai, string referenceId)
        {
            if (string.IsNullOrEmpty(referenceId))
            {
                return;
            }

            var retailTransactionCoupons = GetCoupons(POSLogXml, Ns);
            if (retailTransactionCoupons != null)
            {
                var retailTransactionCoupon = retailTransactionCoupons.FirstOrDefault(e => e.Element(Ns + "ID")?.Value == referenceId);
                if (retailTransactionCoupon != null)
                {
                    if (ai.CouponReferences == null)
                    {
                        ai.CouponReferences = new List<CouponReference>();
                    }

                    var campaignReferenceAsAttribute = retailTransactionCoupon.Attribute("CampaignReference");
                    if (campaignReferenceAsAttribute != null && !string.IsNullOrEmpty(campaignReferenceAsAttribute.Value))
                    {
                        ai.BonusRewardReference = campaignReferenceAsAttribute.Value;
                    }

                    // The bundle id comes from the coupon's own BundleId when present. Otherwise
                    // it comes from the group whose ExternalReference ends with the coupon id, and
                    // is an empty string when neither exists.
                    var bundleId = retailTransactionCoupon.Element(Ns + "BundleId")?.Value ?? (GetDiscountGroupByCouponId(referenceId)?.Attribute("DatabaseId").Value ?? string.Empty);

                    CouponReference couponRef = new CouponReference
                    {
                        CouponId = referenceId,
                        BundleId = bundleId,
                        EanCode = retailTransactionCoupon.Element(Ns + "EANCode").Value,
                        ExternalReference = retailTransactionCoupon.Element(Ns + "ExternalReference").Value
                    };

                    var couponTypeCodeAsAttribute = retailTransactionCoupon.Attribute("TypeCode");
                    if (!string.IsNullOrWhiteSpace(couponTypeCodeAsAttribute?.Value))
                    {
                        couponRef.TypeCode = couponTypeCodeAsAttribute.Value;
                    }

                    ai.CouponReferences.Add(couponRef);
                }
            }
        }

        private XElement GetDiscountGroupByCouponId(string referenceId)
        {
            if (!string.IsNullOrEmpty(referenceId))
            {
                // A group matches when its ExternalReference ends with the coupon id; the first
                // such group is returned, and every group must carry that attribute.
                return GetDiscountGroupsFromPOSLog(POSLogXml, Ns).FirstOrDefault(e => e.Attribute("ExternalReference").Value.EndsWith(referenceId));
            }

            return null;
        }
    }
}

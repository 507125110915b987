/*
 * Reads order discounts, communication channels, order version and variant, coupon timestamps,
 * end-of-business-day counters, flight data and kitchen order numbers out of the POSLog XML held
 * in POSLogXml, using the namespace Ns. The private Handle* methods fill a CustomerOrderInfo that
 * the caller passes in. The public Read* methods store their results in reader fields that the
 * EndOfBusinessDayData, FlightInfoData and KitchenOrderData properties expose. Shared helpers walk
 * POSLogTransaction/RetailTransaction to reach bundles, discount groups, packages and line items.
 * Those helpers and the Read* methods read POSLogTransaction without a null check, so the loaded
 * document must contain it.
 */
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Read the poslog
    /// </summary>
    public partial class POSLogReader : IPOSLogReader
    {
        /// <summary>
        /// Rebuilds info.OrderLines with one CustomerOrderLineInfo per OrderLines/OrderLine
        /// element, each holding a Discount for every
        /// OrderArticle/OrderArticleDiscounts/OrderArticleDiscount under that line. A null order
        /// element returns early and leaves OrderLines as it was.
        /// </summary>
        private void HandleOrderArticleDiscount(CustomerOrderInfo info, XElement customerOrderElement)
        {
            if (customerOrderElement == null)
            {
                return;
            }

            var orderLineNodes = customerOrderElement.Elements(Ns + "OrderLines").Elements(Ns + "OrderLine");
            // A new list replaces any earlier one, so calling this twice on the same info does not
            // duplicate lines.
            info.OrderLines = new List<CustomerOrderLineInfo>();
            foreach (var orderLineNode in orderLineNodes)
            {
                // A missing OrderLineNumber attribute gives an empty string, not null.
                var customerOrderLineInfo = new CustomerOrderLineInfo
                {
                    LineNumber = orderLineNode.Attribute("OrderLineNumber") != null ? orderLineNode.Attribute("OrderLineNumber").Value : string.Empty,
                    Discounts = new List<Discount>()
                };

                // Without a Direction attribute the line keeps the property's default value.
                if (orderLineNode.Attribute("Direction") != null)
                {
                    customerOrderLineInfo.Direction = orderLineNode.Attribute("Direction").Value.ToEnum<Direction>();
                }

                // The groups come from every bundle in the whole document, not from this order
                // line, so each line searches the same set. GetDiscountGroupsFromPOSLog returns an
                // empty sequence rather than null, which keeps ToList from throwing.
                var bundleElements = GetDiscountGroupsFromPOSLog(POSLogXml, Ns).ToList();

                foreach (var discountNode in orderLineNode.Elements(Ns + "OrderArticle").Elements(Ns + "OrderArticleDiscounts").Elements(Ns + "OrderArticleDiscount"))
                {
                    var discount = new Discount();
                    // A missing or empty PercentValue yields 0, so a discount with only an Amount
                    // still gets a defined percent.
                    if (discountNode.Element(Ns + "PercentValue") != null &&
                        !string.IsNullOrEmpty(discountNode.Element(Ns + "PercentValue").Value))
                    {
                        discount.PercentValue = ToDecimal(discountNode.Element(Ns + "PercentValue").Value.TrimDecimals());

                    }
                    else
                    {
                        discount.PercentValue = 0.0M;
                    }

                    // Quantity, Effect and Type are read without presence checks, so each
                    // OrderArticleDiscount must carry all three attributes or a
                    // NullReferenceException is thrown.
                    discount.Quantity = ToDecimal(discountNode.Attribute("Quantity").Value);

                    if (discountNode.Element(Ns + "Amount") != null &&
                        !string.IsNullOrEmpty(discountNode.Element(Ns + "Amount").Value))
                    {
                        discount.Amount = ToDecimal(discountNode.Element(Ns + "Amount").Value.TrimDecimals());
                    }
                    else
                    {
                        discount.Amount = 0.0M;
                    }

                    // The discount's Id is matched against the DatabaseId attribute of the
                    // discount groups.
                    var bundleElementId = discountNode.Element(Ns + "Id");
                    if (bundleElementId != null)
                    {
                        // FirstOrDefault passes null to ReadDiscountGroup when no group has that
                        // DatabaseId. Groups examined before a match must each have a DatabaseId
                        // attribute.
                        discount.DiscountGroup = ReadDiscountGroup(bundleElements.FirstOrDefault(dg => dg.Attribute("DatabaseId").Value == bundleElementId.Value));
                    }

                    discount.Effect = discountNode.Attribute("Effect").Value.ToEnum<DiscountEffect>();
                    discount.Type = discountNode.Attribute("Type").Value.ToEnum<DiscountType>();

                    // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                    // FormatException on other text. An absent attribute leaves the flag at its
                    // default.
                    if (discountNode.Attribute("Employee") != null)
                    {
                        discount.Employee = Convert.ToBoolean(discountNode.Attribute("Employee").Value);
                    }

                    if (discountNode.Attribute("Internal") != null)
                    {
                        discount.Internal = Convert.ToBoolean(discountNode.Attribute("Internal").Value);
                    }

                    // The reason text is set only when the element has non-empty content, so an
                    // empty element leaves ReasonText unchanged.
                    if (discountNode.Element(Ns + "Reason_OrderLineDiscount") != null &&
                        !string.IsNullOrEmpty(discountNode.Element(Ns + "Reason_OrderLineDiscount").Value))
                    {
                        discount.ReasonText = discountNode.Element(Ns + "Reason_OrderLineDiscount").Value;
                    }

                    customerOrderLineInfo.Discounts.Add(discount);
                }

                info.OrderLines.Add(customerOrderLineInfo);
            }
        }

        /// <summary>
        /// Reads the first SubtotalDiscount under
        /// POSLogTransaction/RetailTransaction/SubtotalDiscounts into coi. It returns quietly at
        /// the first missing level, and each field whose element is absent keeps its existing
        /// value.
        /// </summary>
        private void HandleSubtotalDiscount(CustomerOrderInfo coi)
        {
            var posLogTransaction = POSLogXml.Element(Ns + "POSLogTransaction");
            if (posLogTransaction == null)
            {
                return;
            }

            var retailTransaction = posLogTransaction.Element(Ns + "RetailTransaction");
            if (retailTransaction == null)
            {
                return;
            }

            var subtotalDiscounts = retailTransaction.Element(Ns + "SubtotalDiscounts");
            if (subtotalDiscounts == null)
            {
                return;
            }

            if (subtotalDiscounts.Element(Ns + "SubtotalDiscount") == null)
            {
                return;
            }

            var subtotalDiscount = subtotalDiscounts.Element(Ns + "SubtotalDiscount");

            if (subtotalDiscount.Element(Ns + "Reason_SubtotalDiscount") != null)
            {
                if (subtotalDiscount.Element(Ns + "Reason_SubtotalDiscount").Element(Ns + "Id") != null)
                {
                    // Int32.Parse throws on an empty or non-numeric Id, for example "7" gives 7
                    // but "A7" throws FormatException.
                    coi.SubtotalDiscountReasonCodeId = Int32.Parse(subtotalDiscount.Element(Ns + "Reason_SubtotalDiscount").Element(Ns + "Id").Value);
                }

                if (subtotalDiscount.Element(Ns + "Reason_SubtotalDiscount").Element(Ns + "Text") != null)
                {
                    coi.SubtotalDiscountReasonCodeText = subtotalDiscount.Element(Ns + "Reason_SubtotalDiscount").Element(Ns + "Text").Value;
                }
            }


            // Unlike the order line discounts, this has no empty-content check, so an empty
            // PercentValue element is still handed to ToDecimal.
            if (subtotalDiscount.Element(Ns + "PercentValue") != null)
            {
                coi.SubtotalDiscountPercent = ToDecimal(subtotalDiscount.Element(Ns + "PercentValue").Value.TrimDecimals());
            }

            // The amount is taken from Amount_SubtotalDiscount/OriginalFaceAmount, and both
            // elements must exist.
            if (subtotalDiscount.Element(Ns + "Amount_SubtotalDiscount") != null &&
                subtotalDiscount.Element(Ns + "Amount_SubtotalDiscount").Element(Ns + "OriginalFaceAmount") != null)
            {
                coi.SubtotalDiscountAmount = ToDecimal(subtotalDiscount.Element(Ns + "Amount_SubtotalDiscount").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
            }
        }

        /// <summary>
        /// Collects the ChannelType of each CommunicationChannel into a new
        /// CommunicationChannelInfo and assigns it to info. A missing order element or
        /// CommunicationChannels element leaves info unchanged.
        /// </summary>
        private void HandleCommunicationChannels(CustomerOrderInfo info, XElement customerOrderElement)
        {
            if (customerOrderElement == null)
            {
                return;
            }

            var communicationChannelsElement = customerOrderElement.Element(Ns + "CommunicationChannels");
            if (communicationChannelsElement == null)
            {
                return;
            }

            var communicationChannelElements = communicationChannelsElement.Elements(Ns + "CommunicationChannel");
            if (communicationChannelElements == null)
            {
                return;
            }

            var communicationChannelInfo = new CommunicationChannelInfo();
            foreach (var communicationChannelElement in communicationChannelElements)
            {
                // ChannelType is required on every channel element; its text must match a
                // CommunicationChannelType member for ToEnum.
                communicationChannelInfo.CommunicationChannels.Add(communicationChannelElement.Attribute("ChannelType").Value.ToEnum<CommunicationChannelType>());
            }

            // An empty CommunicationChannels element still assigns an info to which no channels
            // were added.
            info.CommunicationChannelInfos = communicationChannelInfo;
        }

        /// <summary>
        /// A missing or blank OrderVersion leaves coi.OrderVersion untouched, while present text
        /// sets it to the parsed integer or to null. For example, "3" gives 3 and "v3" gives null.
        /// customerOrder must not be null.
        /// </summary>
        private void HandleOrderVersion(CustomerOrderInfo coi, XElement customerOrder)
        {
            string orderVersion = customerOrder.Attribute("OrderVersion")?.Value;
            if (!string.IsNullOrWhiteSpace(orderVersion))
                coi.OrderVersion = int.TryParse(orderVersion, out int value) ? value : (int?)null;
        }

        /// <summary>
        /// Unlike the version, an absent CustomerOrderVariant overwrites OrderVariant with null.
        /// </summary>
        private void HandleOrderVariant(CustomerOrderInfo coi, XElement customerOrder)
        {
            coi.OrderVariant = customerOrder.Attribute("CustomerOrderVariant")?.Value;
        }

        /// <summary>
        /// Maps each coupon reference to the BeginDateTime of its line item, taken from line items
        /// that are coupon tenders and carry VoidFlag "false".
        /// </summary>
        private static Dictionary<string, DateTimeOffset> GetCouponsTimestamps(XElement poslogXmlRoot, XNamespace ns)
        {
            // The VoidFlag must equal "false" exactly, so line items without the attribute, or
            // with any other text, are excluded.
            var lineItems = poslogXmlRoot?
                .Element(ns + "POSLogTransaction")?.Element(ns + "RetailTransaction")?.Element(ns + "LineItems")?
                .Elements(ns + "LineItem")?.Where(item => item.Attribute("VoidFlag")?.Value == "false")?.ToList();

            Dictionary<string, DateTimeOffset> coupons = new Dictionary<string, DateTimeOffset>();
            if (lineItems != null)
            {
                foreach (var lineItem in lineItems)
                {
                    // The reference is taken only when TenderType is exactly "Coupon". The final
                    // CouponReference element is read without a null-conditional, so a coupon
                    // tender lacking it throws.
                    string couponReference = lineItem?.Element(ns + "Tender")?.Attribute("TenderType")?.Value == "Coupon"
                        ? lineItem?.Element(ns + "Tender")?.Element(ns + "CouponReference_Tender")?.Element(ns + "CouponReference").Value
                        : null;

                    // Line items without BeginDateTime yield null here and are skipped below.
                    DateTimeOffset? beginDateTime = lineItem?.Element(ns + "BeginDateTime") != null
                        ? DateTimeOffsetParser.Parse(lineItem?.Element(ns + "BeginDateTime").Value)
                        : (DateTimeOffset?)null;

                    if (couponReference != null && beginDateTime != null)
                    {
                        // Dictionary.Add throws ArgumentException if two line items carry the same
                        // coupon reference.
                        coupons.Add(couponReference, beginDateTime.Value);
                    }
                }
            }

            return coupons;
        }

        /// <summary>
        /// End of business day infos read from the poslog
        /// </summary>
        public List<EndOfBusinessDayInfo> EndOfBusinessDayData => listEndOfBusinessDay;


        /// <summary>
        /// Reads the poslog file for the EOBD date
        /// </summary>
        public void ReadPOSLogEndOfBusinessDayTransaction()
        {
            // Only the first ControlTransaction is examined, and only if its first ControlType is
            // "EndOfBusinessDay". Every other transaction adds nothing.
            if (POSLogXml.Element(Ns + "POSLogTransaction").Elements(Ns + "ControlTransaction").Any())
            {
                var controlTransactionElement = POSLogXml.Element(Ns + "POSLogTransaction").Element(Ns + "ControlTransaction");
                if (controlTransactionElement.Elements(Ns + "ControlType").Any() &&
                    controlTransactionElement.Element(Ns + "ControlType").Value == "EndOfBusinessDay")
                {
                    var eobd = new EndOfBusinessDayInfo();
                    // DateTime keeps the wall-clock time as written and drops the offset without
                    // converting to UTC. A missing DateTime element throws.
                    var dateTimeOffset = DateTimeOffset.Parse(controlTransactionElement.Element(Ns + "DateTime").Value);
                    eobd.EobdDate = dateTimeOffset.DateTime;

                    // Without EOBDFinancialCounters, the three counter properties keep their
                    // defaults.
                    if (controlTransactionElement.Elements(Ns + "EOBDFinancialCounters").Any())
                    {
                        IList<XElement> financialCounters = controlTransactionElement.Elements(Ns + "EOBDFinancialCounters").Elements(Ns + "EOBDFinancialCounter").ToList();
                        eobd.GrandTotal = GetFinancialCounterValue(financialCounters, "GrandTotal");
                        eobd.GrandTotalNegative = GetFinancialCounterValue(financialCounters, "GrandTotalNegative");
                        // The sequence is read through the same decimal helper as the money
                        // totals.
                        eobd.EndOfBusinessDaySequence = GetFinancialCounterValue(financialCounters, "EndOfBusinessDaySequence");
                    }

                    if (controlTransactionElement.Elements(Ns + "EOBDCandidates").Any())
                    {
                        foreach (var item in controlTransactionElement.Elements(Ns + "EOBDCandidates").Elements(Ns + "EOBDCandidate"))
                        {
                            // Each EOBDCandidate's text content is appended in document order.
                            eobd.WorkstationsList.Add(item.Value);
                        }
                    }

                    // Entries are appended, so calling this for several documents on the same
                    // reader accumulates one entry per end-of-business-day document.
                    listEndOfBusinessDay.Add(eobd);
                }
            }
        }
        /// <summary>
        /// Returns the value of the first counter whose Type equals the requested name, or zero
        /// when none matches. For example, with only GrandTotal present, asking for
        /// GrandTotalNegative gives 0. Every counter must have a Type attribute, because the search
        /// reads each one.
        /// </summary>
        private decimal GetFinancialCounterValue(IList<XElement> financialCounters, string financialCounterType)
        {
            if (financialCounters.Any(t => t.Attribute("Type").Value == financialCounterType))
            {
                return ToDecimal(financialCounters.First(t => t.Attribute("Type").Value == financialCounterType).Value);
            }

            return decimal.Zero;
        }



        public FlightInfo FlightInfoData => flightInfoData;

        /// <summary>
        /// Builds flightInfoData from the attributes of the first RetailTransaction/FlightInfo
        /// element. Text attributes that are absent become null. When there is no FlightInfo
        /// element, flightInfoData keeps whatever value it already had.
        /// </summary>
        public void ReadPOSLogFlightInfo()
        {
            var flightInfo = GetFlightInfo(POSLogXml, Ns);
            if (flightInfo != null)
            {
                flightInfoData = new FlightInfo
                {
                    FlightNo = flightInfo.Attribute("FlightNo") == null ? null : flightInfo.Attribute("FlightNo").Value,
                    ConnectedAirport = flightInfo.Attribute("ConnectedAirport") == null ? null : flightInfo.Attribute("ConnectedAirport").Value,
                    DestinationCode = flightInfo.Attribute("DestinationCode") == null ? null : flightInfo.Attribute("DestinationCode").Value,
                    OriginCode = flightInfo.Attribute("OriginCode") == null ? null : flightInfo.Attribute("OriginCode").Value,
                    Airline = flightInfo.Attribute("Airline") == null ? null : flightInfo.Attribute("Airline").Value,
                    TransitAirport = flightInfo.Attribute("TransitAirport") == null ? null : flightInfo.Attribute("TransitAirport").Value,
                    CheckIn = flightInfo.Attribute("CheckIn") == null ? null : flightInfo.Attribute("CheckIn").Value,
                    Gate = flightInfo.Attribute("Gate") == null ? null : flightInfo.Attribute("Gate").Value,
                    StatusCode = flightInfo.Attribute("StatusCode") == null ? null : flightInfo.Attribute("StatusCode").Value,
                    Belt = flightInfo.Attribute("Belt") == null ? null : flightInfo.Attribute("Belt").Value,
                    LocalAirport = flightInfo.Attribute("LocalAirport") == null ? null : flightInfo.Attribute("LocalAirport").Value,
                    FinalAirport = flightInfo.Attribute("FinalAirport") == null ? null : flightInfo.Attribute("FinalAirport").Value,
                    FinalAirportName = flightInfo.Attribute("FinalAirportName") == null ? null : flightInfo.Attribute("FinalAirportName").Value,
                    TravelType = flightInfo.Attribute("TravelType") == null ? null : flightInfo.Attribute("TravelType").Value,
                    PreviousAirport = flightInfo.Attribute("PreviousAirport") == null ? null : flightInfo.Attribute("PreviousAirport").Value,
                    InboundFlightNo = flightInfo.Attribute("InboundFlightNo") == null ? null : flightInfo.Attribute("InboundFlightNo").Value,
                    FlightInfo1 = flightInfo.Attribute("FlightInfo1") == null ? null : flightInfo.Attribute("FlightInfo1").Value,
                    FlightInfo2 = flightInfo.Attribute("FlightInfo2") == null ? null : flightInfo.Attribute("FlightInfo2").Value,
                    FlightInfo3 = flightInfo.Attribute("FlightInfo3") == null ? null : flightInfo.Attribute("FlightInfo3").Value,
                    FlightInfo4 = flightInfo.Attribute("FlightInfo4") == null ? null : flightInfo.Attribute("FlightInfo4").Value,
                    FlightInfo5 = flightInfo.Attribute("FlightInfo5") == null ? null : flightInfo.Attribute("FlightInfo5").Value,
                    CountryCode = flightInfo.Attribute("CountryCode") == null ? null : flightInfo.Attribute("CountryCode").Value,
                };

                // Typed attributes are set only when present, so absent ones keep the FlightInfo
                // defaults. Malformed values make Convert.ToBoolean or Convert.ToInt32 throw
                // FormatException.
                if (flightInfo.Attribute("IsCharterFlight") != null)
                {
                    flightInfoData.IsCharterFlight = Convert.ToBoolean(flightInfo.Attribute("IsCharterFlight").Value);
                }

                if (flightInfo.Attribute("IsCanceled") != null)
                {
                    flightInfoData.IsCanceled = Convert.ToBoolean(flightInfo.Attribute("IsCanceled").Value);
                }

                if (flightInfo.Attribute("ValidDateTimeUtc") != null)
                {
                    // DateTime returns the clock time in the value's own offset. A value with a
                    // non-zero offset is therefore stored unshifted, not converted to UTC.
                    flightInfoData.ValidDateTimeUtc = DateTimeOffset.Parse(flightInfo.Attribute("ValidDateTimeUtc").Value).DateTime;
                }

                if (flightInfo.Attribute("IsTaxExemptCustomer") != null)
                {
                    flightInfoData.IsTaxExemptCustomer = Convert.ToBoolean(flightInfo.Attribute("IsTaxExemptCustomer").Value);
                }

                if (flightInfo.Attribute("ScheduleDateTimeUtc") != null)
                {
                    flightInfoData.ScheduleDateTimeUtc = DateTimeOffset.Parse(flightInfo.Attribute("ScheduleDateTimeUtc").Value).DateTime;
                }

                if (flightInfo.Attribute("StatusDateTimeUtc") != null)
                {
                    flightInfoData.StatusDateTimeUtc = DateTimeOffset.Parse(flightInfo.Attribute("StatusDateTimeUtc").Value).DateTime;
                }

                if (flightInfo.Attribute("IsDelayed") != null)
                {
                    flightInfoData.IsDelayed = Convert.ToBoolean(flightInfo.Attribute("IsDelayed").Value);
                }

                if (flightInfo.Attribute("UniqueId") != null)
                {
                    // Convert.ToInt32 also throws OverflowException for numbers beyond the Int32
                    // range.
                    flightInfoData.UniqueId = Convert.ToInt32(flightInfo.Attribute("UniqueId").Value);
                }

                if (flightInfo.Attribute("InboundUniqueId") != null)
                {
                    flightInfoData.InboundUniqueId = Convert.ToInt32(flightInfo.Attribute("InboundUniqueId").Value);
                }
            }
        }

        /// <summary>
        /// Returns the first FlightInfo under the first RetailTransaction, or null when either
        /// element is missing.
        /// </summary>
        private XElement GetFlightInfo(XElement poslogXmlRoot, XNamespace ns)
        {
            if (!poslogXmlRoot.Element(ns + "POSLogTransaction").Elements(ns + "RetailTransaction").Any())
            {
                return null;
            }

            if (!poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "FlightInfo").Any())
            {
                return null;
            }

            return poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Element(ns + "FlightInfo");
        }

        public List<KitchenOrderInfo> KitchenOrderData => kitchenOrderData;

        /// <summary>
        /// Appends one KitchenOrderInfo to kitchenOrderData for each bundle of Type "KitchenOrder"
        /// that carries a parseable kitchen order number. It returns without changes when the
        /// transaction has no bundles.
        /// </summary>
        public void ReadPOSLogKitchenOrders()
        {

            var bundleElements = GetBundles(POSLogXml, Ns);
            if (bundleElements == null)
            {
                return;
            }

            // Every Bundle must have a Type attribute, because the filter reads it on all bundles.
            var kitchenOrderBundles = bundleElements.Where(x => x.Attribute("Type").Value == "KitchenOrder").ToList();

            // no kitchen order bundles? Then thats okay...just return as there is nothing to map
            if (!kitchenOrderBundles.Any())
            {
                return;
            }

            foreach (var kitchenOrderBundle in kitchenOrderBundles)
            {
                // Bundles without a usable number are skipped silently rather than producing an
                // entry.
                var kitchenOrderNumber = GetKitchenOrderNumberFromBundle(kitchenOrderBundle);
                if (!kitchenOrderNumber.HasValue)
                {
                    continue;
                }

                var ko = new KitchenOrderInfo
                {
                    KitchenOrderNumber = kitchenOrderNumber.Value,
                };

                kitchenOrderData.Add(ko);
            }
        }

        /// <summary>
        /// Follows KitchenOrders/KitchenOrder/KitchenOrderNumber, reading only the first of each.
        /// It returns null at the first missing element or when the text is not an integer. For
        /// example, "12" gives 12 and "12a" gives null.
        /// </summary>
        private int? GetKitchenOrderNumberFromBundle(XElement bundleElement)
        {
            var koElement = bundleElement.Element(Ns + "KitchenOrders");
            if (koElement == null)
            {
                return null;
            }

            var actualKoElement = koElement.Element(Ns + "KitchenOrder");
            if (actualKoElement == null)
            {
                return null;
            }

            var koNumberElement = actualKoElement.Element(Ns + "KitchenOrderNumber");
            if (koNumberElement == null)
            {
                return null;
            }

            int koNumber;
            if (!int.TryParse(koNumberElement.Value, out koNumber))
            {
                return null;
            }

            return koNumber;
        }

        /// <summary>
        /// Get all the line items from the POSLog file
        /// </summary>
        /// <param name="poslogXmlRoot"></param>
        /// <param name="ns"></param>
        /// <returns></returns>
        public IEnumerable<XElement> GetLineItemsFromPOSLog(XElement poslogXmlRoot, XNamespace ns)
        {
            // Returns null, not an empty sequence, when there is no RetailTransaction or no
            // LineItems element, so callers must check for null before enumerating.
            if (!poslogXmlRoot.Element(ns + "POSLogTransaction").Elements(ns + "RetailTransaction").Any())
            {
                return null;
            }

            if (poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "LineItems").Any())
            {
                // The result is a lazy query over the LineItem children of all LineItems elements
                // in the first RetailTransaction.
                return poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "LineItems").Elements(ns + "LineItem");
            }

            return null;
        }

        /// <summary>
        /// Unlike GetBundles, every missing level gives an empty sequence rather than null, so
        /// callers can enumerate the result directly.
        /// </summary>
        public IEnumerable<XElement> GetDiscountGroupsFromPOSLog(XElement poslogXmlRoot, XNamespace ns)
        {
            var bundleElements = GetBundles(poslogXmlRoot, ns);
            if (bundleElements == null)
            {
                return Enumerable.Empty<XElement>();
            }

            // Discount groups are gathered from every bundle, whatever its Type attribute.
            if (!bundleElements.Elements(ns + "DiscountGroups").Any())
            {
                return Enumerable.Empty<XElement>();
            }

            if (bundleElements.Elements(ns + "DiscountGroups").Elements(ns + "DiscountGroup").Any())
            {
                // The returned sequence is lazy and is evaluated again on each enumeration.
                return bundleElements.Elements(ns + "DiscountGroups").Elements(ns + "DiscountGroup");
            }

            return Enumerable.Empty<XElement>();
        }

        /// <summary>
        /// Materialises the Bundle elements under the first RetailTransaction's Bundles. It returns
        /// null when either level is missing, and an empty list when Bundles exists but has no
        /// Bundle children.
        /// </summary>
        private static IList<XElement> GetBundles(XElement poslogXmlRoot, XNamespace ns)
        {
            if (!poslogXmlRoot.Element(ns + "POSLogTransaction").Elements(ns + "RetailTransaction").Any())
            {
                return null;
            }

            if (poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "Bundles").Any())
            {
                return poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "RetailTransaction").Elements(ns + "Bundles").Elements(ns + "Bundle").ToList();
            }

            return null;
        }

        /// <summary>
        /// Yields the ArticleBundle entries that are predefined and not voided, taken from bundles
        /// of Type "ArticleBundle". It returns null when the transaction has no bundles.
        /// </summary>
        public IEnumerable<XElement> GetPackagesFromPOSLog(XElement poslogXmlRoot, XNamespace ns)
        {
            var bundleElements = GetBundles(poslogXmlRoot, ns);
            if (bundleElements != null)
            {
                // bool.Parse throws on a missing or non-boolean IsPredefined. Because of
                // short-circuit evaluation, VoidFlag is parsed only for predefined entries. The
                // query is lazy, so these errors surface when the caller enumerates, not here.
                return bundleElements.Where(b => b.Attribute("Type").Value == "ArticleBundle")
                                     .Elements(ns + "ArticleBundles")
                                     .Elements(ns + "ArticleBundle")
                                     .Where(e => bool.Parse(e.Attribute("IsPredefined").Value) && !bool.Parse(e.Attribute("VoidFlag").Value));
            }

            return null;
        }
    }
}

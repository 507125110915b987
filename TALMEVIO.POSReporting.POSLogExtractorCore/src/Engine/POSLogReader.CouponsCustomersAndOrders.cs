/*
 * Turns one POS log transaction, held in POSLogXml and read under the namespace Ns, into report
 * objects: an inbound-change cash balance, coupons with their discount groups, non-voided
 * customers with their contact details, and customer orders with their delivery data. Each Read
 * method starts from the POSLogTransaction element, fills a new info object one optional attribute
 * or child element at a time, and appends it to a list that a property exposes. POSLogXml and Ns
 * must be set before any of these methods runs. Only the coupon list is cleared before each read,
 * while the balance, customer and order lists keep growing across calls.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Linq;
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// POSLogReader
    /// </summary>
    public partial class POSLogReader : IPOSLogReader
    {
        #region Control Transaction (Cash Control) - Inbound Data

        /// <summary>
        /// ReadControlTransactionForInboundData
        /// </summary>
        private void ReadControlTransactionForInboundData()
        {
            // Only the first ControlTransaction is read below, since Element returns the first
            // match, and within it only the first InboundChange_ControlTransaction.
            if (POSLogXml.Element(Ns + "POSLogTransaction").Elements(Ns + "ControlTransaction").Any())
            {
                XElement inboundChangeControlTransaction = POSLogXml.Element(Ns + "POSLogTransaction").Element(Ns + "ControlTransaction").Elements(Ns + "InboundChange_ControlTransaction").FirstOrDefault();
                if (inboundChangeControlTransaction != null)
                {
                    // The running total and the per-currency list together form a single summary
                    // balance, so one transaction adds at most one entry to listBalances.
                    var sumOfInboundChange = 0M;
                    var currencyDetails = new List<BalanceInfo>();
                    foreach (XElement inboundChange in inboundChangeControlTransaction.Elements(Ns + "InboundChange"))
                    {
                        // Each InboundChange keeps two amounts: Amount takes OriginalFaceAmount
                        // and CurrencyAmount takes the element named Amount. The child entries
                        // carry no IDs, because SetBalanceIDs is applied only to the summary.
                        currencyDetails.Add(new BalanceInfo
                        {
                            TenderType = "InboundChangeBalance",
                            Currency = inboundChange.Element(Ns + "CurrencyCode")?.Value,
                            Amount = ToDecimal(inboundChange.Element(Ns + "OriginalFaceAmount")?.Value.TrimDecimals()),
                            CurrencyAmount = ToDecimal(inboundChange.Element(Ns + "Amount")?.Value.TrimDecimals())

                        });
                        // The total adds up OriginalFaceAmount, not the currency Amount. For
                        // example, face amounts of 50 and 20 in two currencies give a summary
                        // Amount of 70, whatever the currency amounts are.
                        sumOfInboundChange += ToDecimal(inboundChange.Element(Ns + "OriginalFaceAmount")?.Value.TrimDecimals());
                    }

                    var tmp = new BalanceInfo { Amount = sumOfInboundChange, TenderType = "InboundChangeBalance", CurrencyDetails = currencyDetails };
                    // The IDs are set before the balance is added to the list, so every stored
                    // balance already carries its store, workstation and operator context.
                    SetBalanceIDs(tmp);
                    listBalances.Add(tmp);
                }
            }
        }

        //Set IDs for balance info
        private void SetBalanceIDs(BalanceInfo bi)
        {
            // OperatorID, RetailStoreID, WorkStationID and BeginDateTime are read without null
            // checks, so each must exist on POSLogTransaction. ShiftID is optional and stays null
            // when absent.
            XElement posLogTransactionElement = POSLogXml.Element(Ns + "POSLogTransaction");
            bi.OperatorID = posLogTransactionElement.Element(Ns + "OperatorID").Value;
            bi.RetailStoreID = posLogTransactionElement.Element(Ns + "RetailStoreID").Value;
            bi.WorkstationID = posLogTransactionElement.Element(Ns + "WorkStationID").Value;
            // The same BeginDateTime text is parsed twice: once as a DateTime through the current
            // culture, and once by DateTimeOffsetParser so that the offset is kept.
            bi.BalanceDate = System.DateTime.Parse(posLogTransactionElement.Element(Ns + "BeginDateTime").Value);
            bi.BalanceDateOffset = DateTimeOffsetParser.Parse(posLogTransactionElement.Element(Ns + "BeginDateTime").Value);
            bi.ShiftId = posLogTransactionElement.Element(Ns + "ShiftID")?.Value;
        }

        #endregion

        #region Coupons

        //get access to read coupons
        public List<CouponInfo> CouponData
        {
            // Returns the reader's own list instance, so its contents change whenever
            // ReadPOSLogCoupons runs again.
            get => couponData;
        }

        //Read POS Log
        public void ReadPOSLogCoupons()
        {
            // Clearing first makes repeated calls replace the coupon results instead of adding
            // duplicates.
            couponData.Clear();

            // The timestamps are built once, as a lookup keyed by coupon ID, and then matched to
            // each coupon inside the loop.
            var timestamps = GetCouponsTimestamps(POSLogXml, Ns);

            foreach (var coupons in GetCoupons(POSLogXml, Ns))
            {
                var couponInfo = new CouponInfo();

                // Every attribute and element below is optional. When one is absent, the matching
                // CouponInfo property keeps its default.
                XAttribute xAttribute = coupons.Attribute("Validation");
                if (xAttribute != null)
                {
                    couponInfo.ValidationMode = xAttribute.Value.ToEnum<ValidationMode>();
                }

                xAttribute = coupons.Attribute("IsCommited");
                // TryParse means a value other than true or false leaves IsCommitted at its
                // default instead of throwing.
                if (xAttribute != null && Boolean.TryParse(xAttribute.Value, out bool isCommitted))
                {
                    couponInfo.IsCommitted = isCommitted;
                }

                xAttribute = coupons.Attribute("Provider");
                if (xAttribute != null)
                {
                    couponInfo.Provider = xAttribute.Value;
                }

                xAttribute = coupons.Attribute("CouponUsageCount");
                if (xAttribute != null)
                {
                    // Convert.ToInt32 throws a FormatException on non-numeric text, so a present
                    // CouponUsageCount must be an integer.
                    couponInfo.CouponUsageCount = Convert.ToInt32(xAttribute.Value);
                }

                xAttribute = coupons.Attribute("TypeCode");
                if (xAttribute != null)
                {
                    couponInfo.TypeCode = xAttribute.Value;
                }

                XElement xElement = coupons.Element(Ns + "EANCode");
                if (xElement != null)
                {
                    couponInfo.Ean = xElement.Value;
                }

                xElement = coupons.Element(Ns + "ExternalReference");
                if (xElement != null)
                {
                    couponInfo.ExternalReference = xElement.Value;
                }

                xElement = coupons.Element(Ns + "ID");
                if (xElement != null)
                {
                    couponInfo.Id = xElement.Value;

                    // A timestamp is attached only when the coupon has an ID and that ID appears
                    // in the lookup. The ContainsKey check keeps the indexer from throwing on
                    // coupons without a recorded time.
                    if (timestamps.ContainsKey(xElement.Value))
                    {
                        couponInfo.Timestamp = timestamps[xElement.Value];
                    }
                }

                xElement = coupons.Element(Ns + "TransactionID");
                if (xElement != null)
                {
                    couponInfo.TransactionId = xElement.Value;
                }

                xElement = coupons.Element(Ns + "Amount");
                if (xElement != null)
                {
                    couponInfo.Amount = ToDecimal(xElement.Value.TrimDecimals());
                }

                // Id is null here when the coupon has no ID element. When the lookup yields no
                // element, ReadDiscountGroup returns null and the coupon has no DiscountGroup.
                couponInfo.DiscountGroup = ReadDiscountGroup(GetDiscountGroupByCouponId(couponInfo.Id));

                xAttribute = coupons.Attribute("CampaignReference");
                if (xAttribute != null)
                {
                    couponInfo.CampaignReference = xAttribute.Value;
                }

                couponData.Add(couponInfo);
            }
        }

        /// <summary>
        /// Builds a DiscountGroup from the attributes and child elements of one discount group
        /// element, or returns null for a null element. Absent parts leave their properties at
        /// defaults.
        /// </summary>
        DiscountGroup ReadDiscountGroup(XElement discountGroupElement)
        {
            if (discountGroupElement == null)
            {
                return null;
            }

            var result = new DiscountGroup();

            XAttribute xAttribute = discountGroupElement.Attribute("DatabaseId");
            if (xAttribute != null)
            {
                result.DatabaseId = xAttribute.Value;
            }

            xAttribute = discountGroupElement.Attribute("Type");
            if (xAttribute != null)
            {
                result.Type = xAttribute.Value;
            }

            xAttribute = discountGroupElement.Attribute("ExternalReference");
            if (xAttribute != null)
            {
                result.ExternalReference = xAttribute.Value;
            }

            xAttribute = discountGroupElement.Attribute("CampaignTag");
            if (xAttribute != null)
            {
                result.CampaignTag = xAttribute.Value;
            }

            xAttribute = discountGroupElement.Attribute("CampaignReference");
            if (xAttribute != null)
            {
                result.CampaignReference = xAttribute.Value;
            }

            xAttribute = discountGroupElement.Attribute("CampaignTypeId");
            if (xAttribute != null)
            {
                result.CampaignTypeId = xAttribute.Value;
            }

            xAttribute = discountGroupElement.Attribute("MustBeMember");
            if (xAttribute != null)
            {
                // Convert.ToBoolean accepts only true or false, in any letter case, and throws on
                // other text.
                result.MustBeMember = Convert.ToBoolean(xAttribute.Value);
            }

            xAttribute = discountGroupElement.Attribute("IdentityTime");
            if (xAttribute != null)
            {
                // IdentityTime is stored both as a DateTime and, through DateTimeOffsetParser, as
                // a value that keeps its offset.
                result.IdentityTime = System.DateTime.Parse(xAttribute.Value);
                result.IdentityTimeOffset = DateTimeOffsetParser.Parse(xAttribute.Value);
            }

            XElement xElement = discountGroupElement.Element(Ns + "Effect");
            if (xElement != null)
            {
                result.Effect = xElement.Value.ToEnum<DiscountGroupEffectType>();
            }

            xElement = discountGroupElement.Element(Ns + "Amount");
            if (xElement != null)
            {
                // The amount text goes through TrimDecimals before ToDecimal, the same path used
                // for the coupon Amount.
                result.Amount = ToDecimal(xElement.Value.TrimDecimals());
            }

            xElement = discountGroupElement.Element(Ns + "Name");
            if (xElement != null)
            {
                result.Name = xElement.Value;
            }

            return result;
        }

        #endregion

        #region Customers

        //get access to read customers
        public List<CustomerInfo> CustomerData
        {
            // Returns the live customer list, which ReadPOSLogCustomers only appends to.
            get => listCustomer;
        }

        //Read POS Log
        public void ReadPOSLogCustomers()
        {
            // A transaction without a Customers element adds nothing.
            XElement customersElement = POSLogXml.Element(Ns + "POSLogTransaction").Elements(Ns + "Customers").FirstOrDefault();
            if (customersElement == null)
            {
                return;
            }

            // Each Customer must carry a VoidFlag attribute holding true or false. Customers
            // flagged true are skipped entirely.
            foreach (XElement customer in customersElement.Elements(Ns + "Customer")
                                                     .Where(e => !bool.Parse(e.Attribute("VoidFlag").Value)))
            {
                CustomerInfo customerInfo = new CustomerInfo();
                if (customer.Element(Ns + "CustomerId") != null) customerInfo.CustomerId = customer.Element(Ns + "CustomerId").Value;
                if (customer.Element(Ns + "CustomerGroupID") != null) customerInfo.CustomerGroupID = customer.Element(Ns + "CustomerGroupID").Value;
                // A non-empty CompanyID marks the customer as a business customer. An element that
                // is missing or empty gives false.
                if (customer.Element(Ns + "CompanyID") != null && !string.IsNullOrEmpty(customer.Element(Ns + "CompanyID").Value))
                {
                    customerInfo.CompanyID = customer.Element(Ns + "CompanyID").Value;
                    customerInfo.IsBusinessCustomer = true;
                }
                else
                {
                    customerInfo.IsBusinessCustomer = false;
                }
                if (customer.Element(Ns + "ReferenceID") != null && !string.IsNullOrEmpty(customer.Element(Ns + "ReferenceID").Value))
                {
                    customerInfo.ReferenceID = customer.Element(Ns + "ReferenceID").Value;
                }
                if (customer.Element(Ns + "ReferenceText") != null && !string.IsNullOrEmpty(customer.Element(Ns + "ReferenceText").Value))
                {
                    customerInfo.ReferenceText = customer.Element(Ns + "ReferenceText").Value;
                }

                // Contact details are copied before the attributes are read. AssistantPhone is
                // therefore also stored as plain text, even when it holds the IsCreditBlocked
                // marker read further down.
                AddContactInfo(customer.Element(Ns + "ContactInfo"), customerInfo);

                if (customer.Attribute("TransactionType") != null && !string.IsNullOrEmpty(customer.Attribute("TransactionType").Value))
                {
                    customerInfo.TransactionType = customer.Attribute("TransactionType").Value.ToEnum<CustomerTransactionType>();
                }
                // A missing or empty attribute counts as false. Any other value goes through
                // Convert.ToBoolean, which throws unless it is true or false.
                customerInfo.CustomerNumberGeneratedInPOS = ((customer.Attribute("CustomerNumberGeneratedInPOS") != null) && (customer.Attribute("CustomerNumberGeneratedInPOS").Value != "")) ? Convert.ToBoolean(customer.Attribute("CustomerNumberGeneratedInPOS").Value) : false;
                customerInfo.Employee = ((customer.Attribute("Employee") != null) && (customer.Attribute("Employee").Value != "")) ? Convert.ToBoolean(customer.Attribute("Employee").Value) : false;
                XAttribute xAttribute = customer.Attribute("LoyaltyNumber");
                if (xAttribute != null)
                {
                    customerInfo.LoyaltyNumber = xAttribute.Value;
                }

                // IsLoyalty is set only when a value comes back, and bool.Parse then requires true
                // or false.
                string val = customer.SafeExtractValueFromAttribute("IsLoyalty");
                if (val != null)
                {
                    customerInfo.IsLoyalty = bool.Parse(val);
                }

                xAttribute = customer.Attribute("ShowPricesExclusiveVAT");
                // An absent ShowPricesExclusiveVAT or VATExempt attribute gives false. Present
                // values must parse as a boolean.
                customerInfo.ShowPricesExclusiveVAT = xAttribute != null && Convert.ToBoolean(xAttribute.Value);

                XAttribute vatExemptAttribute = customer.Attribute("VATExempt");
                customerInfo.IsVatExempted = vatExemptAttribute != null && Convert.ToBoolean(vatExemptAttribute.Value);

                if (customer.Element(Ns + "RetailStoreID") != null)
                {
                    customerInfo.RetailStoreID = customer.Element(Ns + "RetailStoreID").Value;
                }
                else
                {
                    // customer.Parent is Customers and its Parent is POSLogTransaction, so a
                    // customer without its own store falls back to the transaction's
                    // RetailStoreID.
                    customerInfo.RetailStoreID = customer.Parent.Parent.Element(Ns + "RetailStoreID").Value;
                }
                if (customer.Element(Ns + "Note") != null) customerInfo.Note = customer.Element(Ns + "Note").Value;

                // A CreditLimit element without an Amount gives a limit of 0. With no CreditLimit
                // element at all, the property keeps its default.
                if (customer.Element(Ns + "CreditLimit") != null)
                {
                    XElement creditLimit = customer.Element(Ns + "CreditLimit");

                    if (creditLimit.Element(Ns + "Amount") != null)
                    {
                        customerInfo.CreditLimit = this.ToDecimal(creditLimit.Element(Ns + "Amount").Value);
                    }
                    else
                    {
                        customerInfo.CreditLimit = 0.0M;
                    }
                }

                // HasCreditLimit is read on its own and is not derived from the CreditLimit
                // element.
                customerInfo.HasCreditLimit = ((customer.Attribute("HasCreditLimit") != null) && (customer.Attribute("HasCreditLimit").Value != ""))
                    ? Convert.ToBoolean(customer.Attribute("HasCreditLimit").Value)
                    : false;

                // A missing LanguageCode or CardNumber gives an empty string, not null.
                customerInfo.LanguageCode = customer.Attribute("LanguageCode") != null ? customer.Attribute("LanguageCode").Value : "";
                customerInfo.CardNumber = customer.Attribute("CardNumber") != null ? customer.Attribute("CardNumber").Value : "";

                // An explicit IsCreditBlocked attribute wins. Without it, the flag is taken from
                // ContactInfo/AssistantPhone text of the form IsCreditBlocked=value.
                if (customer.Attribute("IsCreditBlocked") != null)
                {
                    customerInfo.IsCreditBlocked = Convert.ToBoolean(customer.Attribute("IsCreditBlocked").Value);
                }
                else
                {
                    var contactInfo = customer.Element(this.Ns + "ContactInfo");

                    if (contactInfo != null)
                    {
                        var assistantPhone = contactInfo.Element(this.Ns + "AssistantPhone");

                        if (assistantPhone != null)
                        {
                            // The prefix match ignores letter case. For example,
                            // "isCreditBlocked=True" splits on '=' into "isCreditBlocked" and
                            // "True", and the last part parses to true. An unparseable tail leaves
                            // IsCreditBlocked unchanged.
                            if (assistantPhone.Value.StartsWith("IsCreditBlocked=", StringComparison.InvariantCultureIgnoreCase))
                            {
                                var phoneParts = assistantPhone.Value.Split('=');
                                if (bool.TryParse(phoneParts.Last(), out var isCreditBlocked))
                                {
                                    customerInfo.IsCreditBlocked = isCreditBlocked;
                                }
                            }
                        }
                    }
                }

                // Each non-voided customer is appended, so calling the method twice on the same
                // log stores its customers twice.
                listCustomer.Add(customerInfo);
            }
        }

        /// <summary>
        /// Copies ContactInfo children onto flat CustomerInfo properties. Name and HomeAddress are
        /// optional groups, but inside each group every child listed is read without a null check.
        /// </summary>
        private void AddContactInfo(XElement contactInfoElement, CustomerInfo customerInfo)
        {

            if (contactInfoElement == null)
            {
                return;
            }

            var name = contactInfoElement.Element(Ns + "Name");
            if (name != null)
            {
                customerInfo.Name_Title = name.Element(Ns + "Title").Value;
                customerInfo.Name_Fullname = name.Element(Ns + "Fullname").Value;
                customerInfo.Name_First = name.Element(Ns + "First").Value;
                customerInfo.Name_Middle = name.Element(Ns + "Middle").Value;
                customerInfo.Name_Last = name.Element(Ns + "Last").Value;
                customerInfo.Name_Suffix = name.Element(Ns + "Suffix").Value;
            }

            // Apart from Birthday and ExternalContactInfoId, these children are read directly
            // through Value, so the ContactInfo element is expected to contain each of them.
            customerInfo.JobTitle = contactInfoElement.Element(Ns + "JobTitle").Value;
            customerInfo.Department = contactInfoElement.Element(Ns + "Department").Value;
            customerInfo.Company = contactInfoElement.Element(Ns + "Company").Value;
            customerInfo.WorkPhone = contactInfoElement.Element(Ns + "WorkPhone").Value;
            customerInfo.WorkFax = contactInfoElement.Element(Ns + "WorkFax").Value;
            customerInfo.Email = contactInfoElement.Element(Ns + "Email").Value;
            customerInfo.MobilePhone = contactInfoElement.Element(Ns + "MobilePhone").Value;
            customerInfo.WebPage = contactInfoElement.Element(Ns + "WebPage").Value;
            customerInfo.OfficeLocation = contactInfoElement.Element(Ns + "OfficeLocation").Value;
            customerInfo.HomePhone = contactInfoElement.Element(Ns + "HomePhone").Value;

            var homeAddress = contactInfoElement.Element(Ns + "HomeAddress");
            if (homeAddress != null)
            {
                customerInfo.HomeAddress_Street = homeAddress.Element(Ns + "Street").Value;
                customerInfo.HomeAddress_Street2 = homeAddress.Element(Ns + "Street2").Value;
                customerInfo.HomeAddress_City = homeAddress.Element(Ns + "City").Value;
                customerInfo.HomeAddress_State = homeAddress.Element(Ns + "State").Value;
                customerInfo.HomeAddress_Zip = homeAddress.Element(Ns + "Zip").Value;
                customerInfo.HomeAddress_Country = homeAddress.Element(Ns + "Country").Value;
                // The home address is kept twice: as the flat HomeAddress_ fields above, and as an
                // Address object filled by AddressParser from the same element.
                customerInfo.HomeAddress = new Address();
                Helper.AddressParser.Parse(customerInfo.HomeAddress, homeAddress, this.Ns);
            }

            customerInfo.Categories = contactInfoElement.Element(Ns + "Categories").Value;
            customerInfo.Pager = contactInfoElement.Element(Ns + "Pager").Value;
            customerInfo.CarPhone = contactInfoElement.Element(Ns + "CarPhone").Value;
            customerInfo.HomeFax = contactInfoElement.Element(Ns + "HomeFax").Value;
            customerInfo.Work2Phone = contactInfoElement.Element(Ns + "Work2Phone").Value;
            customerInfo.Home2Phone = contactInfoElement.Element(Ns + "Home2Phone").Value;
            customerInfo.RadioPhone = contactInfoElement.Element(Ns + "RadioPhone").Value;
            customerInfo.Email2 = contactInfoElement.Element(Ns + "Email2").Value;
            customerInfo.Email3 = contactInfoElement.Element(Ns + "Email3").Value;
            customerInfo.Assistant = contactInfoElement.Element(Ns + "Assistant").Value;
            customerInfo.AssistantPhone = contactInfoElement.Element(Ns + "AssistantPhone").Value;
            // A missing Birthday element gives an empty string.
            customerInfo.Birthday = contactInfoElement.Element(Ns + "Birthday") != null ? contactInfoElement.Element(Ns + "Birthday").Value : "";
            customerInfo.Anniversary = contactInfoElement.Element(Ns + "Anniversary").Value;
            customerInfo.Spouse = contactInfoElement.Element(Ns + "Spouse").Value;
            customerInfo.Children = contactInfoElement.Element(Ns + "Children").Value;
            customerInfo.SocialId = contactInfoElement.Element(Ns + "SocialId").Value;
            var externalContactInfoId = contactInfoElement.Element(Ns + "ExternalContactInfoId");
            if (externalContactInfoId != null)
            {
                customerInfo.ExternalContactInfoId = externalContactInfoId.Value;
            }
        }
        #endregion

        #region Customer Orders

        //get access to read Customer Orders
        public List<CustomerOrderInfo> CustomerOrderData
        {
            // Returns the live list that ReadPOSLogCustomerOrders appends to.
            get => listCustomerOrders;
        }

        //Read POS Log
        public void ReadPOSLogCustomerOrders()
        {
            // A null result from GetBundles means there is nothing to read.
            var bundles = GetBundles(POSLogXml, Ns);

            if (bundles == null)
            {
                return;
            }
            // Every bundle needs a Type attribute for this filter. Only bundles whose Type is
            // exactly CustomerOrder are kept.
            var customerOrderBundles = bundles.Where(x => x.Attribute("Type").Value == "CustomerOrder");
            if (!customerOrderBundles.Any()) return;

            foreach (var customerOrderBundle in customerOrderBundles)
            {
                // A bundle without a CustomerOrders element, or with no CustomerOrder children,
                // adds nothing. Each CustomerOrder becomes one CustomerOrderInfo.
                if (customerOrderBundle.Element(this.Ns + "CustomerOrders") != null)
                {
                    if (customerOrderBundle.Element(this.Ns + "CustomerOrders").Elements(this.Ns + "CustomerOrder").Any())
                    {
                        foreach (var customerOrder in customerOrderBundle.Element(this.Ns + "CustomerOrders").Elements(this.Ns + "CustomerOrder"))
                        {
                            var coi = new CustomerOrderInfo();

                            ProcessCustomerOrder(coi, customerOrder);
                            listCustomerOrders.Add(coi);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Returns defaultValue when the element is null or the attribute is missing or empty.
        /// Otherwise it returns the result of bool.TryParse, which accepts true or false in any
        /// letter case.
        /// </summary>
        private bool GetBoolAttribute(XElement element, string attribute, bool defaultValue = false)
        {
            if (element == null)
            {
                return defaultValue;
            }

            var attr = element.Attribute(attribute);
            if (attr == null || string.IsNullOrEmpty(attr.Value))
            {
                return defaultValue;
            }

            bool.TryParse(attr.Value, out defaultValue);
            return defaultValue;
        }

        private void ProcessCustomerOrder(CustomerOrderInfo coi, XElement customerOrder)
        {
            // IsOfferOnly true turns the order into an Offer. A missing, empty or false value
            // keeps it a CustomerOrder.
            var offerOnly = GetBoolAttribute(customerOrder, "IsOfferOnly", false);
            coi.Type = offerOnly ? OrderType.Offer : OrderType.CustomerOrder;

            XAttribute xAttribute = customerOrder.Attribute("ChangeAction");
            if (xAttribute != null && !String.IsNullOrEmpty(xAttribute.Value))
            {
                coi.ChangeAction = xAttribute.Value.ToEnum<ChangeActionType>();
            }
            xAttribute = customerOrder.Attribute("ChangeReasonCode");

            if (xAttribute != null && !String.IsNullOrEmpty(xAttribute.Value))
            {
                // A non-integer code such as abc gives null, while 12 gives 12. A missing or empty
                // attribute leaves ChangeReasonCode untouched.
                var parseSucceeded = Int32.TryParse(customerOrder.Attribute("ChangeReasonCode").Value, out var changeReasonCode);
                coi.ChangeReasonCode = !parseSucceeded ? default(int?) : changeReasonCode;
            }

            coi.RequiresCustomerSignature = GetBoolAttribute(customerOrder, "RequiresCustomerSignature", false);
            coi.RequiresExclusiveReceipt = GetBoolAttribute(customerOrder, "RequiresExclusiveReceipt", false);
            coi.IsFixedPriceCustomerOrder = GetBoolAttribute(customerOrder, "IsFixedPriceCustomerOrder", false);

            xAttribute = customerOrder.Attribute("CustomerOrderSource");
            if (xAttribute != null && !string.IsNullOrEmpty(xAttribute.Value))
            {
                coi.Source = xAttribute.Value.ToEnum<OrderSource>();
            }

            xAttribute = customerOrder.Attribute("ExternalId");
            if (xAttribute != null && !string.IsNullOrEmpty(xAttribute.Value))
            {
                coi.ExternalID = xAttribute.Value;
            }

            if (customerOrder.Element(this.Ns + "CustomerOrderID") != null)
            {
                coi.ID = customerOrder.Element(this.Ns + "CustomerOrderID").Value;
            }
            if (customerOrder.Element(this.Ns + "Description") != null)
            {
                coi.Description = customerOrder.Element(this.Ns + "Description").Value;
            }

            XElement xElement = customerOrder.Element(Ns + "OfferDeadline");
            if (xElement != null && !string.IsNullOrEmpty(xElement.Value))
            {
                // An empty OfferDeadline is skipped. Otherwise the text is stored both as a
                // DateTime and as an offset-aware value, the same way CustomerOrderDate is handled
                // below.
                coi.OfferDeadline = System.DateTime.Parse(xElement.Value);
                coi.OfferDeadlineOffset = DateTimeOffsetParser.Parse(xElement.Value);
            }

            xElement = customerOrder.Element(Ns + "CustomerOrderDate");
            if (xElement != null && !string.IsNullOrEmpty(xElement.Value))
            {
                coi.Date = System.DateTime.Parse(xElement.Value);
                coi.DateOffset = DateTimeOffsetParser.Parse(xElement.Value);
            }

            if (customerOrder.Element(this.Ns + "CustomerDescription") != null)
            {
                coi.CustomerDescription = customerOrder.Element(this.Ns + "CustomerDescription").Value;
            }

            if (customerOrder.Element(this.Ns + "DeliveryElementId") != null)
            {
                // The order holds only an ID, which is resolved against the transaction-level
                // Deliveries list.
                this.HandleOrderDelivery(coi, customerOrder.Element(this.Ns + "DeliveryElementId").Value);
            }

            // The null-conditional reads give null for a missing ReferenceNumber or ReferenceText.
            coi.ReferenceNumber = customerOrder.Element(this.Ns + "ReferenceNumber")?.Value;
            coi.ReferenceText = customerOrder.Element(this.Ns + "ReferenceText")?.Value;

            // These handlers run after all of the order's own fields are filled, and
            // HandleSubtotalDiscount receives only the info object, not the XML element.
            this.HandleSubtotalDiscount(coi);
            this.HandleOrderArticleDiscount(coi, customerOrder);
            this.HandleCommunicationChannels(coi, customerOrder);
            this.HandleOrderVersion(coi, customerOrder);
            this.HandleOrderVariant(coi, customerOrder);
        }

        /// <summary>
        /// Finds the transaction-level Delivery whose DeliveryElementId attribute matches the given
        /// ID and copies it into coi.Delivery. When there is no Deliveries element or no match,
        /// coi.Delivery is left as it was.
        /// </summary>
        private void HandleOrderDelivery(CustomerOrderInfo coi, string deliveryElementId)
        {

            if (POSLogXml.Element(Ns + "POSLogTransaction").Element(Ns + "Deliveries") == null)
            {
                return;
            }
            if (!POSLogXml.Element(Ns + "POSLogTransaction").Element(Ns + "Deliveries").Elements(Ns + "Delivery").Any())
            {
                return;
            }

            // FirstOrDefault takes the first matching Delivery. Each Delivery checked before that
            // match must have a DeliveryElementId attribute.
            XElement delivery = POSLogXml.Element(Ns + "POSLogTransaction").Element(Ns + "Deliveries").Elements(Ns + "Delivery")
                .FirstOrDefault(x => x.Attribute("DeliveryElementId").Value == deliveryElementId);

            if (delivery != null)
            {
                // All nested objects are created up front, so HandleDeliveryDetail and the parsers
                // can write into them without null checks. A matched delivery therefore always has
                // empty sub-objects, even when no detail is present.
                coi.Delivery = new Delivery();
                coi.Delivery.Address = new Address();
                coi.Delivery.Details = new DeliveryDetails();
                coi.Delivery.ContactInfo = new DeliveryContactInfo();
                coi.Delivery.Details.OpeningHours = new OpeningHours();

                if (delivery.Element(Ns + "Type") != null) coi.Delivery.Type = delivery.Element(Ns + "Type").Value.ToEnum<DeliveryType>();

                if (delivery.Element(Ns + "PreferredDateTime") != null)
                {
                    // A PreferredDateTime that does not parse is ignored, and the property keeps
                    // its default.
                    if (DateTime.TryParse(delivery.Element(Ns + "PreferredDateTime").Value, out var date))
                    {
                        coi.Delivery.Details.PreferredDateTime = date;
                    }
                }
                if (delivery.Element(Ns + "Method") != null) coi.Delivery.Details.DeliveryMethod = delivery.Element(Ns + "Method").Value;
                if (delivery.Element(Ns + "DispatchRuleId") != null) coi.Delivery.DispatchRuleId = delivery.Element(Ns + "DispatchRuleId").Value;

                this.HandleDeliveryDetail(coi, delivery);
            }
        }

        /// <summary>
        /// Fills delivery-point ID, name, address, contact info and opening-hours text from the
        /// optional DeliveryDetail element. It relies on HandleOrderDelivery having created
        /// coi.Delivery and its nested objects.
        /// </summary>
        private void HandleDeliveryDetail(CustomerOrderInfo coi, XElement delivery)
        {
            XElement deliveryDetail = delivery.Element(Ns + "DeliveryDetail");

            if (deliveryDetail != null)
            {
                if (deliveryDetail.Attribute("ExternalId") != null) coi.Delivery.Details.DeliveryPointId = deliveryDetail.Attribute("ExternalId").Value;
                if (deliveryDetail.Attribute("Name") != null) coi.Delivery.Details.DeliveryPointName = deliveryDetail.Attribute("Name").Value;
                var address = deliveryDetail.Element(Ns + "DeliveryAddress");
                if (address != null)
                {
                    // AddressParser writes into the Address instance created in
                    // HandleOrderDelivery instead of returning a new one.
                    Helper.AddressParser.Parse(coi.Delivery.Address, address, this.Ns);
                }
                var dcinfo = deliveryDetail.Element(Ns + "DeliveryContactInfo");
                if (dcinfo != null)
                {
                    DeliveryContactInfoParser.Parse(coi.Delivery.ContactInfo, dcinfo, this.Ns);
                }
                var openingHours = deliveryDetail.Element(Ns + "OpeningHours");
                // OpeningHoursText is copied only when both the element and its attribute exist.
                // Otherwise the empty OpeningHours object remains.
                if (openingHours != null && openingHours.Attribute("OpeningHoursText") != null)
                {
                    coi.Delivery.Details.OpeningHours.OpeningHoursText = openingHours.Attribute("OpeningHoursText").Value;
                }
            }
        }
        #endregion
    }
}

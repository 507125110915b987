/*
 * Turns one POSLog XML document, read from POSLogXml in namespace Ns, into report objects.
 * ReadPOSLogTransaction builds a new TransactionInfo in tranInfo from the POSLogTransaction
 * element, which TransactionData then returns. It fills in the header, the store, loyalty, totals
 * with VAT and bonus groups, discount totals, customers and notes, and at the end hands the
 * element to several Handle helpers in a fixed order. ReadPaymentOnAccount separately scans the
 * line items for customer account payments and appends one PaymentOnAccountInfo per usable line to
 * listPaymentOnAccount. Required elements and attributes are read directly, so a missing one
 * throws; optional ones are null-checked or get a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Helper;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public partial class POSLogReader : IPOSLogReader
    {
        /// <summary>
        /// Only appends to listPaymentOnAccount and never clears it. Each non-voided line whose
        /// CustomerAccountPayment has an Amounts_CustomerAccountPayment block yields one entry.
        /// </summary>
        public void ReadPaymentOnAccount()
        {
            // A null result means the log has no line items to scan, so nothing is added.
            var allLineItems = GetLineItemsFromPOSLog(POSLogXml, Ns);
            if (allLineItems == null)
                return;
            // The filtered sequence is lazy. Count() and the foreach below each enumerate it
            // again.
            var customerAccountPaymentLines = allLineItems.Where(e => e.Element(Ns + "CustomerAccountPayment") != null);
            if (customerAccountPaymentLines.Count() == 0)
                return;
            foreach (var lineItem in customerAccountPaymentLines)
            {
                var customerAccountPaymentElement = lineItem.Element(Ns + "CustomerAccountPayment");
                // The payment element's parent is the line item, which must carry VoidFlag. Only
                // the exact lowercase text "true" counts as voided. Lines without an amounts block
                // are skipped because the amount and currency below are read from it.
                if (customerAccountPaymentElement.Parent.Attribute("VoidFlag").Value == "true" || !customerAccountPaymentElement.Elements(Ns + "Amounts_CustomerAccountPayment").Any())
                    continue;
                var paymentOnAccount = new PaymentOnAccountInfo();
                // The shared line fields are filled by the helper first, then the payment-specific
                // fields are set on top.
                LineInfoHelper.ExtractLineInfoData(paymentOnAccount, customerAccountPaymentElement, Ns);
                var direction = customerAccountPaymentElement.Attribute("Direction").Value;
                // The match ignores case, so "IN" or "In" also gives Direction.In. Any other text,
                // not only "out", falls to Direction.Out. A missing Direction attribute throws.
                if (direction.ToLower() == "in")
                {
                    paymentOnAccount.Direction = Direction.In;
                }
                else
                {
                    paymentOnAccount.Direction = Direction.Out;
                }
                paymentOnAccount.OriginalFaceAmount = ToDecimal(customerAccountPaymentElement.Element(Ns + "Amounts_CustomerAccountPayment").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                paymentOnAccount.AccountNumber = customerAccountPaymentElement.Element(Ns + "AccountNumber").Value;
                paymentOnAccount.InvoiceNumber = customerAccountPaymentElement.Element(Ns + "InvoiceNumber").Value;
                // A missing Reference element becomes an empty string, which yields no regex
                // matches and leaves both reference fields unset.
                var referenceString = customerAccountPaymentElement.Element(Ns + "Reference")?.Value ?? string.Empty;
                var referenceNumberMatches = customerAccountPaymentReferenceRegex.Matches(referenceString);
                // Both fields are set only on exactly two matches: the first becomes
                // ReferenceNumber and the second ReferenceText, each trimmed of
                // referenceTrimChars. One match or three matches set neither.
                if (referenceNumberMatches.Count == 2)
                {
                    paymentOnAccount.ReferenceNumber = referenceNumberMatches[0].Value.Trim(referenceTrimChars);
                    paymentOnAccount.ReferenceText = referenceNumberMatches[1].Value.Trim(referenceTrimChars);
                }
                paymentOnAccount.CurrencyCode = customerAccountPaymentElement.Element(Ns + "Amounts_CustomerAccountPayment").Element(Ns + "CurrencyCode").Value;
                listPaymentOnAccount.Add(paymentOnAccount);
            }
        }

        /// <summary>
        /// Returns the object built by the last ReadPOSLogTransaction call, which replaces tranInfo
        /// each time it runs.
        /// </summary>
        public TransactionInfo TransactionData
        {
            get
            {
                return tranInfo;
            }
        }

        /// <summary>
        /// The null dictionary is never read here, because every use of dic checks
        /// switchRetailIdParameter first, and that flag is false.
        /// </summary>
        public void ReadPOSLogTransaction()
        {
            ReadPOSLogTransaction(false, false, null, false);
        }

        /// <summary>
        /// removePrefixParameter strips a three-character store prefix. switchRetailIdParameter
        /// remaps store IDs through dic, which must be non-null whenever that flag is true.
        /// convertNotePosLogToTrailerText sends the POSLog note to TrailerText instead of
        /// TransactionNote.
        /// </summary>
        public void ReadPOSLogTransaction(bool removePrefixParameter, bool switchRetailIdParameter, Dictionary<Int32, Int32> dic, bool convertNotePosLogToTrailerText)
        {
            // A fresh instance on every call keeps values from a previously read transaction from
            // carrying over into fields this one leaves unset.
            this.tranInfo = new TransactionInfo();
            var transaction = POSLogXml.Element(Ns + "POSLogTransaction");
            // Enum.Parse here is case-sensitive and throws on names the enum does not define.
            // Missing attributes throw NullReferenceException.
            tranInfo.TransactionType = (TransactionType)Enum.Parse(typeof(TransactionType), transaction.Attribute("TransactionType").Value);
            tranInfo.CancelFlag = Convert.ToBoolean(transaction.Attribute("CancelFlag").Value);
            tranInfo.CancelFlagReason = (CancelFlagReasonType)Enum.Parse(typeof(CancelFlagReasonType), transaction.Attribute("CancelFlagReason").Value);
            // The numeric CancelFlagReasonCode attribute is stored as ReasonCodeKey. int.Parse
            // throws on non-numeric text.
            tranInfo.ReasonCodeKey = int.Parse(transaction.Attribute("CancelFlagReasonCode").Value);
            tranInfo.TrainingModeFlag = Convert.ToBoolean(transaction.Attribute("TrainingModeFlag").Value);
            tranInfo.POSProduct = transaction.Attribute("POSProduct").Value;
            tranInfo.POSVersion = transaction.Attribute("POSVersion").Value;
            tranInfo.OperatorID = transaction.Element(Ns + "OperatorID").Value;
            tranInfo.OperatorName = transaction.Element(Ns + "OperatorName").Value;
            tranInfo.RetailStoreID = transaction.Element(Ns + "RetailStoreID").Value;

            //Ok, to avoid breaking old code, we need to check if it exist, or put a default value on it. Is better to avoid fuzzy code tho.
            var priceStoreId = transaction.Element(Ns + "PriceStoreID");
            if (priceStoreId != null)
            {
                tranInfo.PriceStoreID = transaction.Element(Ns + "PriceStoreID").Value;
            }

            //Ok, to avoid breaking old code, we need to check if it exist, or put a default value on it. Is better to avoid fuzzy code tho.
            var revisionAttribute = transaction.Attribute("Revision");
            if (revisionAttribute != null)
            {
                // Only validated as an integer when present; a non-numeric Revision throws.
                tranInfo.Revision = int.Parse(revisionAttribute.Value);
            }

            var shiftIdElement = transaction.Element(Ns + "ShiftID");
            if (shiftIdElement != null)
            {
                // This ShiftID may be overwritten later by the ShiftID attribute of
                // RetailTransaction.
                tranInfo.ShiftId = shiftIdElement.Value;
            }

            var globalLocationNumberElement = transaction.Element(Ns + "GLN");
            if (globalLocationNumberElement != null)
            {
                tranInfo.GlobalLocationNumber = globalLocationNumberElement.Value;
            }

            // IDs of length three or less are kept whole. For example "SE0123" becomes "123". This
            // runs before the switch below, so int.Parse there sees the stripped ID.
            if (removePrefixParameter && tranInfo.RetailStoreID.Length > 3)
            {
                tranInfo.RetailStoreID = tranInfo.RetailStoreID.Substring(3, tranInfo.RetailStoreID.Length - 3);
            }

            var retailStoreExternalIDElement = transaction.Element(Ns + "RetailStoreExternalID");

            // A missing RetailStoreExternalID gives an empty string rather than null.
            tranInfo.ExternalID = retailStoreExternalIDElement == null ? string.Empty : retailStoreExternalIDElement.Value;

            // RetailStoreID must be numeric here, and dic non-null. Example: RetailStoreID "123"
            // with dic {123: 456} becomes RetailStoreID "456" with ExternalID "123", replacing any
            // RetailStoreExternalID value. IDs missing from dic are left as they are.
            if (switchRetailIdParameter)
            {
                var retailId = int.Parse(tranInfo.RetailStoreID);

                if (dic.ContainsKey(retailId))
                {
                    tranInfo.RetailStoreID = dic[retailId].ToString();
                    tranInfo.ExternalID = retailId.ToString();
                }
            }

            //ExternalPOSLogStorage tag should normally be there, but you shouldn't count on it.
            var externalPOSLogStorageElement = transaction.Element(Ns + "ExternalPOSLogStorage");
            if (externalPOSLogStorageElement != null)
            {
                // Each attribute is optional, and a missing one leaves its field null.
                tranInfo.ExternalPOSLogStorageID = externalPOSLogStorageElement.Attribute("ID")?.Value;
                tranInfo.ExternalPosLogStorageControlCode = externalPOSLogStorageElement.Attribute("ControlCode")?.Value;
            }

            // WorkStationID and SequenceNumber are required and form part of TransactionID below.
            tranInfo.WorkstationID = transaction.Element(Ns + "WorkStationID").Value;
            tranInfo.SequenceNumber = transaction.Element(Ns + "SequenceNumber").Value;

            //Optional according to schema
            var sendingSequenceNumberElement = transaction.Element(Ns + "SendingSequenceNumber");
            if (sendingSequenceNumberElement != null)
            {
                tranInfo.SendingSequenceNumber = sendingSequenceNumberElement.Value;
            }

            // The same text is parsed twice, once as a DateTime and once through
            // DateTimeOffsetParser, so both views of the time stay available.
            tranInfo.BeginDateTime = DateTime.Parse(transaction.Element(Ns + "BeginDateTime").Value);
            tranInfo.BeginDateTimeOffset = DateTimeOffsetParser.Parse(transaction.Element(Ns + "BeginDateTime").Value);
            tranInfo.EndDateTime = DateTime.Parse(transaction.Element(Ns + "EndDateTime").Value);
            tranInfo.EndDateTimeOffset = DateTimeOffsetParser.Parse(transaction.Element(Ns + "EndDateTime").Value);

            // Built after prefix removal and remapping, so it uses the final store ID. Example:
            // store "456", workstation "2", sequence "1001" gives "456-2-1001".
            tranInfo.TransactionID = tranInfo.RetailStoreID + "-" + tranInfo.WorkstationID + "-" + tranInfo.SequenceNumber;
            // The time key is derived from the end time, not the begin time.
            tranInfo.TimeKey = tranInfo.EndDateTime.ToIntTimeKey();
            tranInfo.CurrencyCode = transaction.Element(Ns + "CurrencyCode").Value;
            tranInfo.CancelFlag = Convert.ToBoolean(transaction.Attribute("CancelFlag").Value);

            // Inside RetailStoreInfo, VATRegistrationNumber, Name and Address are required.
            // PostalCode and City are optional and stay unset when absent.
            if (transaction.Elements(Ns + "RetailStoreInfo").Any())
            {
                tranInfo.OrganizationNumber = transaction.Element(Ns + "RetailStoreInfo").Attribute("VATRegistrationNumber").Value;
                tranInfo.StoreName = transaction.Element(Ns + "RetailStoreInfo").Attribute("Name").Value;
                tranInfo.RetailStoreAddress = transaction.Element(Ns + "RetailStoreInfo").Attribute("Address").Value;
                if (transaction.Element(Ns + "RetailStoreInfo").Attributes().Any(x => x.Name == "PostalCode"))
                    tranInfo.RetailStorePostalCode = transaction.Element(Ns + "RetailStoreInfo").Attribute("PostalCode").Value;
                if (transaction.Element(Ns + "RetailStoreInfo").Attributes().Any(x => x.Name == "City"))
                    tranInfo.RetailStoreCity = transaction.Element(Ns + "RetailStoreInfo").Attribute("City").Value;
            }

            //Don't read details of Articale List transactions, not needed
            if (transaction.Attribute("TransactionType").Value == "ArticleList")
                return;
            //Don't read details of InternalTransferToCustomer transactions, not needed
            if (transaction.Attribute("TransactionType").Value == "InternalTransferToCustomer")
                return;

            // MembershipType is "Own" only when IsDepartmentMember is exactly "true", "Foreign"
            // for any other Loyalty element, and "NoMembership" without one. The VAT bonus lookup
            // below depends on this value.
            var loyalty = transaction.Element(Ns + "Loyalty");
            if (loyalty != null)
            {
                tranInfo.Loyalty = new Loyalty();
                var isDepartmentMemberValue = loyalty.Attribute("IsDepartmentMember");
                tranInfo.MembershipType = isDepartmentMemberValue != null && isDepartmentMemberValue.Value == "true" ? "Own" : "Foreign";
                // Missing child elements leave these loyalty fields null.
                tranInfo.Loyalty.LoyaltyNumber = GetElementValueOrDefault(loyalty, Ns + "LoyaltyNumber", null);
                tranInfo.Loyalty.ExternalLoyaltyNumber = GetElementValueOrDefault(loyalty, Ns + "ExternalLoyaltyNumber", null);
                tranInfo.Loyalty.IdentificationType = GetElementValueOrDefault(loyalty, Ns + "IdentificationType", null);
                tranInfo.Loyalty.IdentificationNumber = GetElementValueOrDefault(loyalty, Ns + "IdentificationNumber", null);
                // Validation comes from an attribute and MemberType from a child element.
                // ValidationMode.None and MemberType.Undefined are passed as the defaults.
                tranInfo.Loyalty.Validation = loyalty.SafeExtractValueFromAttribute("Validation").ToEnumWithDefault(ValidationMode.None);
                tranInfo.Loyalty.MemberType = loyalty.SafeExtractValueFromElement("MemberType").ToEnumWithDefault(MemberType.Undefined);
                tranInfo.Loyalty.AssociationID = GetElementValueOrDefault(loyalty, Ns + "AssociationID", null);
                tranInfo.Loyalty.LoyaltyProgramID = GetElementValueOrDefault(loyalty, Ns + "LoyaltyProgramID", null);
                tranInfo.Loyalty.CompanyId = GetElementValueOrDefault(loyalty, Ns + "CompanyId", null);
                tranInfo.Loyalty.LoyaltyCardNumber = GetElementValueOrDefault(loyalty, Ns + "LoyaltyCardNumber", null);
                var memberBenefitsElement = loyalty.Element(Ns + "MemberBenefits");
                if (memberBenefitsElement != null)
                {
                    tranInfo.Loyalty.MemberBenefits = new MemberBenefits();
                    // Each benefit element that is missing defaults to "0.00". An element that is
                    // present but empty yields an empty string, not the default.
                    tranInfo.Loyalty.MemberBenefits.TotalDiscount = ToDecimal(GetElementValueOrDefault(memberBenefitsElement, Ns + "TotalDiscount", "0.00").TrimDecimals());
                    tranInfo.Loyalty.MemberBenefits.PurchaseReturn = ToDecimal(GetElementValueOrDefault(memberBenefitsElement, Ns + "PurchaseReturn", "0.00").TrimDecimals());
                    tranInfo.Loyalty.MemberBenefits.MemberDiscount = ToDecimal(GetElementValueOrDefault(memberBenefitsElement, Ns + "MemberDiscount", "0.00").TrimDecimals());
                    tranInfo.Loyalty.MemberBenefits.CouponDiscount = ToDecimal(GetElementValueOrDefault(memberBenefitsElement, Ns + "CouponDiscount", "0.00").TrimDecimals());
                    // This value comes from the transaction Total, not from MemberBenefits. A
                    // break anywhere in the chain gives "0.0000".
                    tranInfo.Loyalty.MemberBenefits.PaymentCardBenefit = ToDecimal(transaction.Element(Ns + "Total")?.Element(Ns + "Amount_PaymentCardBenefit")?.Element(Ns + "OriginalFaceAmount")?.Value?.TrimDecimals() ?? "0.0000");
                    tranInfo.Loyalty.MemberBenefits.TotalMemberBenefit = ToDecimal(GetElementValueOrDefault(memberBenefitsElement, Ns + "TotalMemberBenefit", "0.00").TrimDecimals());
                }

                // Balance is set only when the element is present, non-empty and parses as a
                // decimal. Otherwise it is left unset without an error.
                if (loyalty.Element(Ns + "Balance") != null && !string.IsNullOrEmpty(loyalty.Element(Ns + "Balance").Value))
                {
                    decimal balance;
                    if (decimal.TryParse(loyalty.Element(Ns + "Balance").Value.TrimDecimals(), out balance))
                    {
                        tranInfo.Loyalty.Balance = balance;
                    }
                }
            }
            else
            {
                tranInfo.MembershipType = "NoMembership";
            }

            // An absent or self-closing Total takes the else branch. Inside Total, the four
            // amounts read next are required.
            var totalPart = transaction.Element(Ns + "Total");
            if (totalPart != null && !totalPart.IsEmpty)
            {
                tranInfo.SaleTotal = ToDecimal(totalPart.Element(Ns + "Amount_SaleTotal").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                tranInfo.SubtotalRounding = ToDecimal(totalPart.Element(Ns + "Amount_SubtotalRounding").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                tranInfo.Subtotal = ToDecimal(totalPart.Element(Ns + "Amount_Subtotal").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                tranInfo.SaleTotalRounded = ToDecimal(totalPart.Element(Ns + "Amount_SaleTotalRounded").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                if (totalPart.Element(Ns + "Amount_SaleTotalRoundedForCash") != null)
                {
                    tranInfo.SaleTotalRoundedForCash = ToDecimal(totalPart.Element(Ns + "Amount_SaleTotalRoundedForCash").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                }

                var amountTotalSaleTotalUndiscounted = totalPart.Element(Ns + "Amount_SaleTotalUndiscounted")?.Element(Ns + "OriginalFaceAmount")?.Value;
                // A missing undiscounted total becomes zero instead of throwing.
                tranInfo.SaleTotalUndiscounted = amountTotalSaleTotalUndiscounted != null ? ToDecimal(amountTotalSaleTotalUndiscounted.TrimDecimals()) : 0.0M;
                if (totalPart.Element(Ns + "Amount_YieldEntitledAmount") != null)
                {
                    tranInfo.YieldEntitledAmount = ToDecimal(totalPart.Element(Ns + "Amount_YieldEntitledAmount").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                }
                if (totalPart.Element(Ns + "Amount_YieldEntitledAmountVAT") != null)
                {
                    tranInfo.TaxOnYieldEntitledAmount = ToDecimal(totalPart.Element(Ns + "Amount_YieldEntitledAmountVAT").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                }

                XElement vatAmountElement = totalPart.Element(Ns + "VATAmount");
                if (vatAmountElement != null)
                {
                    // Returns zero when Amount_TotalVAT or its Amount child is missing.
                    tranInfo.TotalVat = GetTotalVatAmount(vatAmountElement);
                    // The list is created whenever VATAmount exists, so it is empty rather than
                    // null when no VATGroups follow.
                    tranInfo.VatGroups = new List<VatGroup>();
                    var vatGroupsElement = vatAmountElement.Element(Ns + "VATGroups");
                    if (vatGroupsElement != null)
                    {
                        // Maps MembershipType to the Department value a BonusGroup must carry: Own
                        // to "Local", Foreign to "Foreign", NoMembership to "None".
                        string bonusDepartmentType = "None";
                        if (tranInfo.MembershipType == "Own")
                        {
                            bonusDepartmentType = "Local";
                        }
                        else if (tranInfo.MembershipType == "Foreign")
                        {
                            bonusDepartmentType = "Foreign";
                        }

                        foreach (var vatGroup in vatGroupsElement.Elements(Ns + "VATGroup"))
                        {
                            // These amounts are parsed without TrimDecimals. A missing bonus base
                            // becomes "0".
                            var VatGroup = new VatGroup
                            {
                                VatPercent = this.ToDecimal(vatGroup.Attribute("VAT").Value),
                                VatAmount = this.ToDecimal(vatGroup.Element(Ns + "Amount_VATAmount").Element(Ns + "Amount").Value),
                                VatSum = this.ToDecimal(vatGroup.Element(Ns + "Amount_VATSum").Element(Ns + "Amount").Value),
                                BonusBase = this.ToDecimal(vatGroup.Element(Ns + "Amount_BonusBase")?.Element(Ns + "OriginalFaceAmount")?.Value ?? "0"),
                                HasBonusGroup = false
                            };

                            // The group is added before its bonus fields are set. The list holds
                            // the same object, so the later updates show in VatGroups.
                            tranInfo.VatGroups.Add(VatGroup);

                            var bonusGroups = vatGroup.Element(Ns + "BonusGroups");
                            if (bonusGroups != null)
                            {
                                // Takes only the first BonusGroup whose Department matches. Every
                                // group checked before that match must carry a Department
                                // attribute, or this throws.
                                var bonusGroup = bonusGroups.Elements(Ns + "BonusGroup").FirstOrDefault(e => e.Attribute("Department").Value == bonusDepartmentType);
                                if (bonusGroup != null)
                                {
                                    VatGroup.HasBonusGroup = true;
                                    // The bonus also accumulates across VAT groups into the
                                    // transaction totals. Example: bonuses of 10.00 and 5.00 in
                                    // two VAT groups give a BonusAmount of 15.00 on the fresh
                                    // TransactionInfo.
                                    VatGroup.TaxBase += ToDecimal(bonusGroup.Element(Ns + "Amount_Bonus").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                                    VatGroup.RewardTaxAmount += ToDecimal(bonusGroup.Element(Ns + "Amount_BonusVAT").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                                    tranInfo.BonusAmount += ToDecimal(bonusGroup.Element(Ns + "Amount_Bonus").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                                    tranInfo.TaxOnBonusAmount += ToDecimal(bonusGroup.Element(Ns + "Amount_BonusVAT").Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                                }
                            }
                        }
                    }
                }

                // Discount totals are read only when Total has content, so DiscountTotals stays
                // unset in the else branch.
                HandleDiscountTotals(totalPart);
            }
            else
            {
                // Only these four fields are zeroed. Subtotal, SaleTotalRounded and the others
                // keep their defaults.
                tranInfo.SaleTotal = 0.0M;
                tranInfo.SubtotalRounding = 0.0M;
                tranInfo.YieldEntitledAmount = 0.0M;
                tranInfo.TotalVat = 0.0M;
            }

            // A missing Total also gives zero here, so such transactions are marked as null sales
            // too.
            if (tranInfo.SaleTotal == 0)
                tranInfo.Nullsale = true;

            HandleReference(transaction);

            if (transaction.Elements(Ns + "InternalTransferStoreID").Any())
            {
                // Convert.ToInt32 throws on non-numeric text. Unlike RetailStoreID, this value
                // gets no prefix removal, and ExternalID is untouched.
                var storeId = Convert.ToInt32(transaction.Element(Ns + "InternalTransferStoreID").Value);

                if (switchRetailIdParameter && dic.ContainsKey(storeId))
                    storeId = dic[storeId];

                tranInfo.InternalTransferStoreId = storeId;
            }

            //store id where the customer order should be overtaken
            if (transaction.Element(Ns + "StoreIDToCreateCustomerOrdersIn") != null)
            {
                tranInfo.StoreIdToCreateCustomerOrdersIn = transaction.Element(Ns + "StoreIDToCreateCustomerOrdersIn").Value;
            }

            // Each customer visited must carry VoidFlag. Convert.ToBoolean accepts "true" or
            // "false" in any case and throws on other text.
            var customers = GetCustomersFromPOSLog(POSLogXml, Ns);

            if (customers != null)
            {
                //Always use the first non-voided customer
                foreach (var customer in customers)
                {
                    if (Convert.ToBoolean(customer.Attribute("VoidFlag").Value) == false)
                    {
                        if (customer.Element(Ns + "CustomerId") != null)
                        {
                            tranInfo.CustomerID = customer.Element(Ns + "CustomerId").Value;
                        }

                        if (customer.Attribute("LoyaltyNumber") != null)
                        {
                            tranInfo.MemberNumber = customer.Attribute("LoyaltyNumber").Value;
                        }
                        // The loop stops at the first non-voided customer even when it has neither
                        // CustomerId nor LoyaltyNumber, leaving both fields unset.
                        break;
                    }
                }
            }

            //Social Control
            if (transaction.Element(Ns + "Reason_SocialControl") != null)
            {
                // The Id child is required once Reason_SocialControl exists, and must be an
                // integer.
                tranInfo.SocialControlReasonID = int.Parse(transaction.Element(Ns + "Reason_SocialControl").Element(Ns + "Id").Value);
            }

            SetIsEditingCustomerOrder();

            // Both customer-order steps run after the header, store and customer data are in
            // tranInfo.
            tranInfo.IsCustomerOrder = this.HasCustomerOrder();

            // The result may be null. It is still passed to the mix-match and subtotal-discount
            // handlers at the end, and HandleMixMatchBenefits returns early on null.
            var retailTransaction = transaction.Element(Ns + "RetailTransaction");

            if (retailTransaction != null)
            {
                // Any RetailTransaction element sets this flag, even an empty one. Only a
                // non-empty one is read further.
                tranInfo.IsRetailTransaction = true;

                if (!retailTransaction.IsEmpty)
                {
                    var priceChannel = retailTransaction.Attribute("PriceChannel");
                    if (priceChannel != null)
                    {
                        tranInfo.PriceChannel = priceChannel.Value;
                    }

                    //Audit
                    HandleAuditInfo(retailTransaction);

                    var retailTransactionShiftIdElement = retailTransaction.Attribute("ShiftID");
                    if (retailTransactionShiftIdElement != null)
                    {
                        // The RetailTransaction ShiftID attribute overrides any ShiftID element
                        // read from the header.
                        tranInfo.ShiftId = retailTransactionShiftIdElement.Value;
                    }
                }
            }

            // Both the wrapper and its Code child must exist before the barcode is taken.
            if (transaction.Element(Ns + "BarCode_POSLogTransaction") != null && transaction.Element(Ns + "BarCode_POSLogTransaction").Element(Ns + "Code") != null)
            {
                tranInfo.Barcode = transaction.Element(Ns + "BarCode_POSLogTransaction").Element(Ns + "Code").Value;
            }

            if (transaction.Element(Ns + "Note_PosLog") != null && transaction.Element(Ns + "Note_PosLog").Element(Ns + "Note") != null)
            {
                var note = transaction.Element(Ns + "Note_PosLog").Element(Ns + "Note").Value;
                // The note goes to exactly one place: appended to TrailerText when the flag is
                // set, otherwise stored as TransactionNote.
                if (convertNotePosLogToTrailerText)
                {
                    tranInfo.TrailerText.Add(note);
                }
                else
                {
                    tranInfo.TransactionNote = note;
                }
            }

            // These helpers run last, after every header, total and customer field above has been
            // set.
            HandleProject(transaction);

            HandleSignature(transaction);

            HandleStructuredNotes(transaction, Ns);

            HandleFunctionAuthorizations(transaction);

            HandleMixMatchBenefits(retailTransaction);

            HandleSubtotalDiscountBehaviorType(retailTransaction);
        }

        /// <summary>
        /// Searches at any depth under Total. The list is created only when at least one
        /// DiscountTotal exists, so it is null when there are none. It is empty when all entries
        /// are skipped or zero.
        /// </summary>
        private void HandleDiscountTotals(XElement totalElem)
        {
            var discountTotalElements = totalElem.Descendants(Ns + "DiscountTotal").ToList();
            if (!discountTotalElements.Any())
                return;

            tranInfo.DiscountTotals = new List<DiscountTotal>();

            foreach (var discountTotalElem in discountTotalElements)
            {
                var typeAttr = discountTotalElem.Attribute("DiscountType");
                // Entries missing the DiscountType attribute, Amount_DiscountTotal or Amount are
                // skipped rather than failing.
                if (typeAttr != null)
                {
                    var amountTotalElem = discountTotalElem.Element(Ns + "Amount_DiscountTotal");
                    if (amountTotalElem != null)
                    {
                        var amountElem = amountTotalElem.Element(Ns + "Amount");
                        if (amountElem != null)
                        {
                            // Parsed without TrimDecimals, unlike most other amounts in this
                            // reader. Zero amounts are dropped before the type is parsed.
                            var amount = ToDecimal(amountElem.Value);
                            if (amount == 0.0M)
                                continue;

                            // A DiscountType name that the enum does not define throws, aborting
                            // the whole read.
                            var type = (DiscountType)Enum.Parse(typeof(DiscountType), typeAttr.Value);
                            tranInfo.DiscountTotals.Add(new DiscountTotal
                            {
                                Type = type,
                                Amount = amount
                            });
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Receives the RetailTransaction element despite the parameter name. Collects mix-type
        /// discount groups with a bonus reward effect from bundles of type DiscountGroup.
        /// </summary>
        private void HandleMixMatchBenefits(XElement transaction)
        {
            //In transaction we will find all bundle on type DiscountGroup and ignore type Basket
            if (transaction == null)
                return;

            // Created before Bundles is checked, so any non-null RetailTransaction leaves an empty
            // list rather than null.
            tranInfo.MixMatchBenefits = new List<MixMatchBenefit>();

            // The null-conditional cuts off the whole chain, including Where, so a missing Bundles
            // gives null. The Type comparison ignores case, and bundles without Type are ignored.
            var discountBundles = transaction.Element(Ns + "Bundles")?.Elements(Ns + "Bundle")
                                                                     .Where(bundle => bundle.Attribute("Type")?.Value.ToLower() == "discountgroup");
            if (discountBundles == null)
                return;

            //Find All DiscountGroup with Type equal to Mix
            foreach (var discountGroupBundle in discountBundles)
            {
                // A bundle without DiscountGroups is skipped. Only groups whose Type is "mix", in
                // any case, are kept.
                var mixGroupTypes = discountGroupBundle.Element(Ns + "DiscountGroups")?.Elements(Ns + "DiscountGroup")
                                                                     .Where(dg => dg.Attribute("Type")?.Value.ToLower() == "mix");
                if (mixGroupTypes == null)
                    continue;


                foreach (var mixGroup in mixGroupTypes)
                {
                    //Check if DiscountGroup effect is equal to bonusrewardpercent or bonusrewardamount
                    var effect = mixGroup.Element(Ns + "Effect")?.Value.ToLower();
                    if (effect == null)
                        continue;

                    if (effect != "bonusrewardpercent" && effect != "bonusrewardamount")
                        continue;

                    // Missing references stay null. A missing CalculatedEffectAmount gives an
                    // Amount of zero.
                    var mmBenefit = new MixMatchBenefit
                    {
                        MixReference = mixGroup.Attribute("ExternalReference")?.Value,
                        MixReference2 = mixGroup.Attribute("ExternalReference2")?.Value,
                        //Check CalculatedEffectAmount elemen if not availibale instantiate as zero aka use default decimal value
                        Amount = ToDecimal(mixGroup.Element(Ns + "CalculatedEffectAmount")?.Value ?? "0")
                    };

                    tranInfo.MixMatchBenefits.Add(mmBenefit);
                }
            }
        }

        /// <summary>
        /// Gives zero when either Amount_TotalVAT or its Amount child is absent, instead of
        /// throwing.
        /// </summary>
        private decimal GetTotalVatAmount(XElement vatAmountElement)
        {
            var totalVatElement = vatAmountElement.Element(Ns + "Amount_TotalVAT");
            if (totalVatElement != null)
            {
                var amountElement = totalVatElement.Element(Ns + "Amount");
                if (amountElement != null)
                {
                    return ToDecimal(amountElement.Value.TrimDecimals());
                }
            }
            return 0.0M;
        }

        /// <summary>
        /// The default is used only when the element is absent. An element that is present but
        /// empty returns an empty string, not defaultValue.
        /// </summary>
        private static string GetElementValueOrDefault(XContainer containerElement, XName elementName, string defaultValue)
        {
            var retVal = defaultValue;
            var element = containerElement.Element(elementName);

            if (element != null)
            {
                retVal = element.Value;
            }

            return retVal;
        }
    }
}

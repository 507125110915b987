/*
 * Reads tenders, tender-control transactions, surveys and several transaction-level parts from the
 * POSLog XML held in POSLogXml under namespace Ns. Results go either into the shared tranInfo
 * object or into listTenders, listTenderControls and listSurveys, which TendersData,
 * TenderControlData and SurveyData expose. Each Handle method takes a transaction element, looks
 * for one optional child and, when it is found, sets a single tranInfo property. ReadPOSLogTenders
 * turns each Tender line item into a TenderInfo and may reclassify its TenderType using the
 * neighbouring line item, security data or terminal data. SetIsEditingCustomerOrder combines line
 * items, bundles and tenders to decide whether a normal transaction only edits a customer order.
 * The Read methods append without clearing, so calling one twice adds its items again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TALMEVIO.POSReporting.POSLogExtractorCore;
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Helper;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public partial class POSLogReader : IPOSLogReader
    {
        /// <summary>
        /// Resets the flag to false, then evaluates only transactions of type Normal, so every
        /// other transaction type ends with false.
        /// </summary>
        private void SetIsEditingCustomerOrder()
        {
            tranInfo.IsEditingCustomerOrder = false;
            if (tranInfo.TransactionType == TransactionType.Normal)
            {
                // With no line items at all, a CustomerOrder bundle on its own is enough to mark
                // the transaction as editing an order.
                var lineItems = GetLineItemsFromPOSLog(POSLogXml, Ns)?.ToList();

                if (lineItems == null || !lineItems.Any())
                {
                    if (HasCustomerOrder())
                    {
                        tranInfo.IsEditingCustomerOrder = true;
                    }

                    return;
                }

                bool hasOrderedArticle = false;
                bool hasPaidNowArticle = false;
                bool hasActiveTender = false;
                bool hasArticle = false;

                foreach (var item in lineItems)
                {
                    // Every line item must carry a VoidFlag attribute holding boolean text. Voided
                    // lines add nothing to the flags below.
                    if (Convert.ToBoolean(item.Attribute("VoidFlag").Value))
                    {
                        continue;
                    }

                    // Finding an active tender decides the result, because hasActiveTender makes
                    // both conditions below false. The loop therefore stops at the first one.
                    var tender = item.Element(Ns + "Tender");
                    if (tender != null && IsTenderActive(tender))
                    {
                        hasActiveTender = true;
                        break; // if one active tender is found - break
                    }

                    var article = item.Element(Ns + "Article");
                    if (article != null)
                    {
                        hasArticle = true;
                        var articleQuantities = article.Element(Ns + "ArticleQuantities");

                        if (articleQuantities != null)
                        {
                            // The |= carries results across line items, so one Ordered (or
                            // PaidNow) quantity above zero on any non-voided article is enough.
                            // Each Quantity_Article needs Type and Amount attributes.
                            hasOrderedArticle |= articleQuantities.Elements(Ns + "Quantity_Article").Any(e => e.Attribute("Type").Value == "Ordered" && ToDecimal(e.Attribute("Amount").Value) > 0);
                            hasPaidNowArticle |= articleQuantities.Elements(Ns + "Quantity_Article").Any(e => e.Attribute("Type").Value == "PaidNow" && ToDecimal(e.Attribute("Amount").Value) > 0);
                        }

                    }

                }




                // Example: one article with Ordered 2, PaidNow 0 and no active tender meets the
                // first branch. A transaction with a CustomerOrder bundle but only voided articles
                // or none, and no active tender, meets the second.
                if ((hasOrderedArticle && !hasPaidNowArticle && !hasActiveTender) ||
                     (HasCustomerOrder() && !hasArticle && !hasActiveTender
                                && !hasPaidNowArticle && !hasOrderedArticle))
                {
                    // For a cancelled transaction, editing holds only if some line item has a
                    // Prices_Article of type ExtendedAmountOrdered beneath it; otherwise the flag
                    // is set back to false. This search covers voided line items as well.
                    if (tranInfo.CancelFlag)
                    {
                        var extendedAmountOrderedElements = lineItems.SelectMany(o => o.Descendants(Ns + "Prices_Article"))
                        .Where(o => o.SafeExtractValueFromAttribute("Type") == "ExtendedAmountOrdered");

                        if (extendedAmountOrderedElements.Any())
                        {
                            tranInfo.IsEditingCustomerOrder = true;
                        }
                        else
                        {
                            tranInfo.IsEditingCustomerOrder = false;
                        }
                    }
                    else
                    {
                        tranInfo.IsEditingCustomerOrder = true;
                    }

                }
            }
        }

        /// <summary>
        /// Answers true when any bundle returned by GetBundles has Type CustomerOrder, and treats a
        /// null bundle sequence as none. Every bundle needs a Type attribute.
        /// </summary>
        private bool HasCustomerOrder()
        {
            var bundles = GetBundles(POSLogXml, Ns);

            if (bundles != null)
            {
                return bundles.Where(x => x.Attribute("Type").Value == "CustomerOrder").Any();
            }

            return false;
        }

        /// <summary>
        /// Fills a throwaway TenderInfo with the same two helpers ReadPOSLogTenders uses. A Coupon
        /// whose Amount and OriginalFaceAmount are both zero is inactive. Any other tender is
        /// active unless its CustomerOrderAction is Update or it is voided.
        /// </summary>
        private bool IsTenderActive(XElement lineitemRow)
        {
            TenderInfo tenderInfo = new TenderInfo();
            LineInfoHelper.ExtractLineInfoData(tenderInfo, lineitemRow, Ns);
            TenderInfoHelper.ExtractTenderInfoData(tenderInfo, lineitemRow, Ns);

            if (tenderInfo.Amount == 0 && tenderInfo.OriginalFaceAmount == 0 && tenderInfo.TenderType == "Coupon")
            {
                return false;
            }

            return tenderInfo.CustomerOrderAction != "Update" && tenderInfo.VoidFlag == false;
        }

        /// <summary>
        /// Copies RetailTransaction/Project into tranInfo.Project, and leaves tranInfo.Project
        /// unchanged when there is no Project. ProjectNumber and a boolean IsFixedPriceProject are
        /// required; InvoicePlanLineID is optional but must be an integer when present.
        /// </summary>
        private void HandleProject(XElement element)
        {
            if (element.Element(Ns + "RetailTransaction") != null)
            {
                if (element.Element(Ns + "RetailTransaction").Element(Ns + "Project") != null)
                {
                    Project p = new Project();

                    var projectElement = element.Element(Ns + "RetailTransaction").Element(Ns + "Project");
                    p.ProjectNumber = projectElement.Attribute("ProjectNumber").Value;
                    p.IsFixedPriceProject = Convert.ToBoolean(projectElement.Attribute("IsFixedPriceProject").Value);
                    if (projectElement.Attribute("InvoicePlanLineID") != null)
                    {
                        p.InvoicePlanLineID = int.Parse(projectElement.Attribute("InvoicePlanLineID").Value);
                    }

                    tranInfo.Project = p;
                }
            }
        }

        /// <summary>
        /// Reads only the first Reference child. An unrecognised Type hits the default case and
        /// leaves tranInfo.ReferenceType at its previous value, and that value is still copied into
        /// ReferenceInfo below.
        /// </summary>
        private void HandleReference(XElement element)
        {
            if (element.Elements(Ns + "Reference").Any())
            {
                string refType = element.Element(Ns + "Reference").Attribute("Type").Value;
                switch (refType)
                {
                    case "OnHold":
                        tranInfo.ReferenceType = ReferenceType.OnHold;
                        break;
                    case "ReceiptToInvert":
                        tranInfo.ReferenceType = ReferenceType.ReceiptToInvert;
                        break;
                    case "ReceiptCopy":
                        tranInfo.ReferenceType = ReferenceType.ReceiptCopy;
                        break;
                    case "ReceiptToReturnFor":
                        tranInfo.ReferenceType = ReferenceType.ReceiptToReturnFor;
                        break;
                    case "Unfinished":
                        tranInfo.ReferenceType = ReferenceType.Unfinished;
                        break;
                    case "ReceiptToAddCustomer":
                        tranInfo.ReferenceType = ReferenceType.ReceiptToAddCustomer;
                        break;
                    default:
                        break;
                }

                // Once a Reference exists, its RetailStoreID, WorkStationID and Number children
                // are all required.
                string retailStoreId = element.Element(Ns + "Reference").Element(Ns + "RetailStoreID").Value;
                string workstationId = element.Element(Ns + "Reference").Element(Ns + "WorkStationID").Value;
                string number = element.Element(Ns + "Reference").Element(Ns + "Number").Value;

                this.tranInfo.ReferenceInfo = new ReferenceInfo
                {
                    ReferenceType = this.tranInfo.ReferenceType,
                    RetailStoreID = retailStoreId,
                    WorkStationID = workstationId,
                    Number = number
                };
            }
        }

        /// <summary>
        /// Returns null rather than an empty sequence both when Customers is absent and when it has
        /// no Customer children, so a caller only needs a null check. POSLogTransaction must exist
        /// under the root.
        /// </summary>
        private IEnumerable<XElement> GetCustomersFromPOSLog(XElement poslogXmlRoot, XNamespace ns)
        {

            if (!poslogXmlRoot.Element(ns + "POSLogTransaction").Elements(ns + "Customers").Any())
            {
                return null;
            }

            if (poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "Customers").Elements(ns + "Customer").Any())
            {
                return poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "Customers").Elements(ns + "Customer");
            }

            return null;

        }

        /// <summary>
        /// Version must be integer text. Signature takes the element's whole text content.
        /// </summary>
        private void HandleSignature(XElement element)
        {
            var signatureElement = element.Element(Ns + "DigitalSignature");

            if (signatureElement == null)
            {
                return;
            }

            var ds = new DigitalSignature
            {
                Version = Convert.ToInt32(signatureElement.Attribute("Version").Value),
                Signature = signatureElement.Value
            };

            tranInfo.DigitalSignature = ds;
        }

        /// <summary>
        /// Once ReceiptAuditInfo exists, its Type and Result attributes are required.
        /// </summary>
        private void HandleAuditInfo(XElement element)
        {
            var auditInfoElement = element.Element(Ns + "ReceiptAuditInfo");

            if (auditInfoElement == null)
            {
                return;
            }

            var ai = new AuditInfo
            {
                Type = auditInfoElement.Attribute("Type").Value,
                Result = auditInfoElement.Attribute("Result").Value
            };

            tranInfo.AuditInfo = ai;
        }

        /// <summary>
        /// Uses the ns parameter rather than the Ns field. The parsed notes are stored as an array,
        /// and tranInfo.StructuredNotes is left unchanged when the container is missing.
        /// </summary>
        private void HandleStructuredNotes(XElement tranElement, XNamespace ns)
        {
            var structuredNotes = tranElement.Element(ns + "StructuredNotes_PosLog");

            if (structuredNotes == null)
            {
                return;
            }

            var structuredNoteList = CommonHelper.ParseStructuredNotes(structuredNotes.Elements(ns + "StructuredNote_PosLog"));
            tranInfo.StructuredNotes = structuredNoteList.ToArray();
        }

        /// <summary>
        /// When FunctionAuthorizations is missing, tranInfo.FunctionAuthorizations keeps its
        /// previous value.
        /// </summary>
        private void HandleFunctionAuthorizations(XElement tranElement)
        {
            var functionAuthorizationsRoot = tranElement.Element(Ns + "FunctionAuthorizations");
            if (functionAuthorizationsRoot == null)
            {
                return;
            }

            var functionAuthorizations = CommonHelper.ParseFunctionAuthorizations(functionAuthorizationsRoot.Elements(Ns + "FunctionAuthorization"));
            this.tranInfo.FunctionAuthorizations = functionAuthorizations;
        }

        /// <summary>
        /// A null element, a missing attribute or blank text all yield None. Any other text must be
        /// an exact, case-sensitive member name of SubtotalDiscountBehavior or numeric text,
        /// otherwise Enum.Parse throws.
        /// </summary>
        private void HandleSubtotalDiscountBehaviorType(XElement retailTransaction)
        {
            var value = retailTransaction?.Attribute("SubtotalDiscountBehavior")?.Value;
            this.tranInfo.SubtotalDiscountBehavior = string.IsNullOrWhiteSpace(value)
                ? SubtotalDiscountBehavior.None
                : (SubtotalDiscountBehavior)Enum.Parse(typeof(SubtotalDiscountBehavior), value);
        }


        /// <summary>
        /// Returns the same list instance that ReadPOSLogSurveys appends to.
        /// </summary>
        public List<SurveyInfo> SurveyData
        {
            get { return listSurveys; }
        }

        /// <summary>
        /// Builds one SurveyInfo per SurveyResponse and keeps only the fields whose Value is
        /// non-empty. Id, Name, and each field's Label and Value elements are required.
        /// </summary>
        public void ReadPOSLogSurveys()
        {
            var surveys = GetSurveyResponsesFromPOSLog(POSLogXml, Ns);

            if (surveys == null)
            {
                return;
            }

            SurveyInfo surveyInfo;
            // The flag spans every survey read in this call, so only the first kept field in
            // document order gets IsFirstSurveyInReceipt set.
            bool isFirstSurveyInReceipt = false;

            foreach (var surveyRow in surveys)
            {
                surveyInfo = new SurveyInfo();

                surveyInfo.SurveyId = surveyRow.Element(Ns + "Id").Value;
                surveyInfo.Name = surveyRow.Element(Ns + "Name").Value.Trim();

                if (surveyRow.Elements(Ns + "SurveyResponse_Fields").Any())
                {
                    surveyInfo.SurveyFields = new List<SurveyResponseField>();

                    foreach (var fieldRow in surveyRow.Elements(Ns + "SurveyResponse_Fields").Elements(Ns + "SurveyResponse_Field"))
                    {
                        // The length is checked before trimming, so a whitespace-only Value passes
                        // and is stored as empty text.
                        if (fieldRow.Element(Ns + "Value").Value.Length > 0)
                        {
                            SurveyResponseField surveyResponseField = new SurveyResponseField();
                            surveyResponseField.Subject = fieldRow.Element(Ns + "Label").Value.Trim();
                            surveyResponseField.Value = fieldRow.Element(Ns + "Value").Value.Trim();

                            if (!isFirstSurveyInReceipt)
                            {
                                surveyResponseField.IsFirstSurveyInReceipt = true;
                                isFirstSurveyInReceipt = true;
                            }

                            surveyInfo.SurveyFields.Add(surveyResponseField);
                        }
                    }
                }

                // A survey whose fields all had an empty Value is not added.
                if (surveyInfo.SurveyFields.Count > 0)
                {
                    this.listSurveys.Add(surveyInfo);
                }
            }
        }

        /// <summary>
        /// Same shape as GetCustomersFromPOSLog: returns null when SurveyResponses is missing or
        /// has no SurveyResponse children.
        /// </summary>
        private IEnumerable<XElement> GetSurveyResponsesFromPOSLog(XElement poslogXmlRoot, XNamespace ns)
        {

            if (!poslogXmlRoot.Element(ns + "POSLogTransaction").Elements(ns + "SurveyResponses").Any())
            {
                return null;
            }

            if (poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "SurveyResponses").Elements(ns + "SurveyResponse").Any())
            {
                return poslogXmlRoot.Element(ns + "POSLogTransaction").Element(ns + "SurveyResponses").Elements(ns + "SurveyResponse");
            }

            return null;

        }

        public List<TenderInfo> TendersData
        {
            get { return listTenders; }
        }

        /// <summary>
        /// Produces one TenderInfo for every Tender child of every line item. No line item is
        /// skipped here on its VoidFlag.
        /// </summary>
        public void ReadPOSLogTenders()
        {
            var lineItems = GetLineItemsFromPOSLog(POSLogXml, Ns);

            if (lineItems == null)
            {
                return;
            }

            var tenders = lineItems.Elements(Ns + "Tender");

            if (!tenders.Any())
            {
                return;
            }

            TenderInfo tenderInfo;

            foreach (var tenderRow in tenders)
            {
                tenderInfo = new TenderInfo();
                LineInfoHelper.ExtractLineInfoData(tenderInfo, tenderRow, Ns);
                TenderInfoHelper.ExtractTenderInfoData(tenderInfo, tenderRow, Ns);

                // Example: a Cash tender with Direction Out at sequence 5 becomes CashBack when
                // sequence 4 holds a non-voided CreditDebit tender.
                if (tenderInfo.Direction == Direction.Out && tenderInfo.TenderType == "Cash" && IsCashback(tenderRow))
                {
                    //use CashBack to describe tender, note this is custom logic because by pos logic
                    //Cash is considered to be something added to the table including change
                    //like cash, creditNote, giftCard etc.
                    //its reverse for amounts variables with Direction=Out
                    tenderInfo.TenderType = "CashBack";
                }

                // An incoming CreditDebit tender becomes CreditDebitOffline only when
                // BackupSolutionUsed is exactly the lowercase text true.
                if (tenderInfo.Direction == Direction.In && tenderInfo.TenderType == "CreditDebit" &&
                   tenderRow.Elements(Ns + "PayTerminalInfo_Tender").Any() &&
                   tenderRow.Element(Ns + "PayTerminalInfo_Tender").Attribute("BackupSolutionUsed") != null &&
                   tenderRow.Element(Ns + "PayTerminalInfo_Tender").Attribute("BackupSolutionUsed").Value == "true")
                {
                    tenderInfo.TenderType = "CreditDebitOffline";
                }

                // Read once here and reused by the GiftCard branch and by the general terminal
                // handling further down.
                var payTerminalInfo = tenderRow.Element(Ns + "PayTerminalInfo_Tender");

                // Handle GiftCard
                if (tenderInfo.TenderType == "GiftCard")
                {
                    // A TypeId above 1 turns the tender into GiftCardForeign. The PrintText-only
                    // PayTerminalInfo set here can be replaced by the card-issuer handling below.
                    var security = tenderRow.Element(Ns + "Security_Tender");
                    if (security != null)
                    {
                        tenderInfo.SecurityTender = new SecurityTender();
                        SecurityTenderParser.ParseSecurityTender(tenderInfo.SecurityTender, security, Ns);

                        if (tenderInfo.SecurityTender.TypeId > 1)
                        {
                            tenderInfo.TenderType = "GiftCardForeign";
                        }

                        if (payTerminalInfo != null && payTerminalInfo.Attribute("PrintText") != null)
                        {
                            tenderInfo.PayTerminalInfo = new PayTerminalInfo
                            {
                                PrintText = payTerminalInfo.Attribute("PrintText").Value
                            };
                        }
                    }
                }

                //Handle CreditNote
                if (tenderInfo.TenderType == "CreditNote")
                {
                    // A credit note whose Reference names a different RetailStoreID than this
                    // transaction (ordinal text comparison) becomes CreditNoteForeign. Without a
                    // Reference it stays CreditNote.
                    var security = tenderRow.Element(Ns + "Security_Tender");
                    if (security != null)
                    {
                        tenderInfo.SecurityTender = new SecurityTender();
                        SecurityTenderParser.ParseSecurityTender(tenderInfo.SecurityTender, security, Ns);

                        if (tenderInfo.SecurityTender.Reference != null &&
                          this.TransactionData.RetailStoreID != tenderInfo.SecurityTender.Reference.RetailStoreID)
                        {
                            tenderInfo.TenderType = "CreditNoteForeign";
                        }
                    }
                }

                if (payTerminalInfo != null)
                {
                    var ptiTender = new PayTerminalInfo();
                    PayTerminalInfoParser.Parse(ptiTender, payTerminalInfo, Ns);

                    // For non-cash tenders with a card issuer, PaymentCardID takes the issuer text
                    // when it parses as an int and -1 otherwise. For example, issuer 12 gives 12
                    // and issuer X1 gives -1.
                    if (tenderInfo.TenderType != "Cash" &&
                       tenderInfo.TenderType != "CashBack" &&
                      !string.IsNullOrEmpty(ptiTender.CardIssuer))
                    {

                        //keeping old logic - setting is as a CardIssuer number
                        ptiTender.PaymentCardID =
                            int.TryParse(ptiTender.CardIssuer, out _) ? ptiTender.CardIssuer : "-1";

                        tenderInfo.PaymentCardID = ptiTender.PaymentCardID;

                        if (ptiTender.CardIssuer != null)
                        {
                            tenderInfo.PayTerminalInfo = ptiTender;
                        }
                    }



                    // Only when no terminal info was set earlier does a PayTerminalInfo carrying
                    // just the UniqueCardHolderId get attached.
                    if (tenderInfo.PayTerminalInfo == null && !string.IsNullOrEmpty(ptiTender.UniqueCardHolderId))
                    {
                        //should be priority for loyalty-integration 
                        tenderInfo.PayTerminalInfo = new PayTerminalInfo { UniqueCardHolderId = ptiTender.UniqueCardHolderId };
                    }

                    // For a CashChanger terminal, the card issuer text replaces TenderId,
                    // including on Cash tenders.
                    if (payTerminalInfo.SafeExtractValueFromAttribute("Type") == "CashChanger" && ptiTender.CardIssuer != null)
                    {
                        tenderInfo.TenderId = ptiTender.CardIssuer;
                    }
                }


                // Reference number and reference text are copied independently; either one may be
                // missing.
                var creditInfo = tenderRow.Element(Ns + "CreditInfo");
                if (creditInfo != null)
                {
                    var refNumber = creditInfo.Element(Ns + "ReferenceNumber");
                    var refText = creditInfo.Element(Ns + "ReferenceText");

                    if (refNumber != null)
                    {
                        tenderInfo.CreditInfo_ReferenceNumber = refNumber.Value;
                    }

                    if (refText != null)
                    {
                        tenderInfo.CreditInfo_ReferenceText = refText.Value;
                    }

                }

                // Invoiced is set explicitly on every tender: true exactly when an InvoiceInfo
                // element exists.
                var invoiceInfo = tenderRow.Element(Ns + "InvoiceInfo");
                if (invoiceInfo != null)
                {
                    tenderInfo.Invoiced = true;
                    tenderInfo.InvoiceNumber = invoiceInfo.SafeExtractValueFromElement("InvoiceNumber");
                }
                else
                {
                    tenderInfo.Invoiced = false;
                }


                var couponReference = tenderRow.Element(Ns + "CouponReference_Tender");
                if (couponReference != null)
                {
                    var couponRef = couponReference.Element(Ns + "CouponReference");

                    if (couponRef != null)
                    {
                        // Finds the referenced coupon by ID among the coupons from GetCoupons.
                        // SingleOrDefault throws if two coupons share that ID, and no match leaves
                        // every coupon field unset.
                        var coupon =
                           GetCoupons(POSLogXml, Ns)
                                       .SingleOrDefault(
                                                        c =>
                                                            c.Element(Ns + "ID") != null &&
                                                            c.Element(Ns + "ID").Value == couponRef.Value);

                        if (coupon != null)
                        {

                            tenderInfo.CouponId = couponRef.Value;
                            // A matched coupon must have EANCode, ExternalReference and a boolean
                            // IsCommited. A missing InterleavedCode or Provider becomes empty
                            // text, and a missing Validation becomes ValidationMode.None.
                            tenderInfo.CouponEANCode = coupon.Element(Ns + "EANCode").Value;
                            tenderInfo.CouponExternalReference = coupon.Element(Ns + "ExternalReference").Value;
                            tenderInfo.CouponInterleavedCode = coupon.Element(Ns + "InterleavedCode") != null
                                                  ? coupon.Element(Ns + "InterleavedCode").Value
                                                  : string.Empty;

                            tenderInfo.CouponProviderId = coupon.Attribute("Provider") != null
                                                              ? coupon.Attribute("Provider").Value
                                                              : string.Empty;

                            tenderInfo.IsCouponCommited = bool.Parse(coupon.Attribute("IsCommited").Value);

                            tenderInfo.CouponValidationMode =
                                  coupon.Attribute("Validation") != null
                                      ? coupon.Attribute("Validation").Value.ToEnum<ValidationMode>()
                                      : ValidationMode.None;

                        }

                    }
                }

                this.listTenders.Add(tenderInfo);
            }
        }


        /// <summary>
        /// A tender is cash back when the line item just before it (SequenceNumber one lower) under
        /// the same parent is a CreditDebit tender whose VoidFlag is exactly false. Example: a
        /// tender at sequence 3 looks for such a tender at sequence 2. Sequence 0 has no
        /// predecessor, and every sibling tender's line item needs a numeric SequenceNumber.
        /// </summary>
        private bool IsCashback(XElement tender)
        {
            var seqNo = int.Parse(tender.Parent.Element(Ns + "SequenceNumber").Value);

            if (seqNo == 0)
            {
                return false;
            }

            if (
                tender.Parent.Parent.Elements(Ns + "LineItem")
                      .Elements(Ns + "Tender")
                      .Any(
                           t =>
                               int.Parse(t.Parent.Element(Ns + "SequenceNumber").Value) == (seqNo - 1) &&
                               t.Attribute("TenderType").Value == "CreditDebit" &&
                               t.Parent.Attribute("VoidFlag").Value == "false"))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Returns the same list instance that the tender-control reader appends to.
        /// </summary>
        public List<TenderControlInfo> TenderControlData
        {
            get { return listTenderControls; }
        }

        public void ReadPOSLogTenderControl()
        {
            ReadPOSLogTenderControlTransaction();
        }

        /// <summary>
        /// A single TenderControlTransaction takes precedence. When one is present, the plural
        /// container is never examined, even if the single one has no amounts and adds nothing.
        /// </summary>
        private void ReadPOSLogTenderControlTransaction()
        {

            if (POSLogXml.Element(Ns + "POSLogTransaction").Elements(Ns + "TenderControlTransaction").Any())
            {
                var tenderControlTransaction = POSLogXml.Element(Ns + "POSLogTransaction").Element(Ns + "TenderControlTransaction");
                if (
                    tenderControlTransaction.Elements(Ns + "Amounts_TenderControlTransaction").Any())
                {
                    this.listTenderControls.Add(CreateTenderContolTransaction(tenderControlTransaction));
                    return;
                }
            }
            else if (POSLogXml.Element(Ns + "POSLogTransaction").Elements(Ns + "TenderControlTransactions").Any())
            {

                var tenderControlTransactions =
                  POSLogXml.Element(Ns + "POSLogTransaction")
                                      .Element(Ns + "TenderControlTransactions")
                                      .Elements(Ns + "TenderControlTransaction");


                // In the plural case, each row needs a VoidFlag that bool.Parse accepts, and only
                // rows parsing to false are added.
                foreach (var tenderControlTransactionRow in tenderControlTransactions)
                {
                    if (!bool.Parse(tenderControlTransactionRow.Attribute("VoidFlag").Value))
                    {
                        this.listTenderControls.Add(CreateTenderContolTransaction(tenderControlTransactionRow));
                    }
                }
            }

        }

        /// <summary>
        /// TenderControlType is required, as are Amounts_TenderControlTransaction with
        /// OriginalFaceAmount and CurrencyCode children. The amount text passes through
        /// TrimDecimals before ToDecimal.
        /// </summary>
        private TenderControlInfo CreateTenderContolTransaction(XElement tct)
        {
            TenderControlInfo info = new TenderControlInfo();


            info.TenderControlType =
                tct.Element(Ns + "TenderControlType").Value;

            info.OriginalFaceAmount = ToDecimal(
                tct.Element(Ns + "Amounts_TenderControlTransaction")
                   .Element(Ns + "OriginalFaceAmount")
                   .Value
                   .TrimDecimals());

            info.CurrencyCode =
                tct.Element(Ns + "Amounts_TenderControlTransaction")
                   .Element(Ns + "CurrencyCode")
                   .Value;


            // Reason data is read only for PayedIn and PayedOut, and only when
            // Reason_TenderControl exists. The type name itself is parsed as a ReasonCodesTypes
            // member, so that enum needs members with those exact names. The reason Id must be
            // integer text and Text is required.
            if (info.TenderControlType == "PayedIn" || info.TenderControlType == "PayedOut")
            {
                if (tct.Elements(Ns + "Reason_TenderControl").Any())
                {
                    info.ReasonCode = int.Parse(
                                                tct.Element(Ns + "Reason_TenderControl")
                                                   .Element(Ns + "Id")
                                                   .Value);

                    info.ReasonCodeType =
                        (ReasonCodesTypes)
                        Enum.Parse(
                                   typeof(ReasonCodesTypes),
                                   info.TenderControlType);

                    info.Text = tct.Element(Ns + "Reason_TenderControl").Element(Ns + "Text").Value;
                }

            }

            return info;

        }

        /// <summary>
        /// Ranks discount elements by their Type attribute alone: Subtotal 2, Regular 1, any other
        /// type 0. An ascending sort therefore places other types first, then Regular, then
        /// Subtotal, and elements of equal rank compare equal.
        /// </summary>
        public class DiscountElementComparer : Comparer<XElement>
        {
            private static int TypeRate(DiscountType type)
            {
                switch (type)
                {
                    case DiscountType.Subtotal:
                        return 2;
                    case DiscountType.Regular:
                        return 1;
                    default:
                        return 0;
                }
            }

            public override int Compare(XElement x, XElement y)
            {
                var xDiscountType = x.Attribute("Type").Value.ToEnum<DiscountType>();
                var yDiscountType = y.Attribute("Type").Value.ToEnum<DiscountType>();
                return TypeRate(xDiscountType).CompareTo(TypeRate(yDiscountType));
            }
        }


    }

    public class POSLogReaderOptions
    {
        public bool KeepOriginalArticleLines { get; set; }
    }

    public class ReadPosLogArticlesOptions
    {
        public bool KeepArticlesWithOnlyDeliveredNowQuantity { get; set; }
        public bool KeepArticlesWithOnlyOrderedQuantity { get; set; }
        public bool KeepAllArticleLines { get; set; }
        public bool UseAggregationForDiscounts { get; set; }
        public bool AddZeroDiscountArticlesForConditionItems { get; set; }
    }
}

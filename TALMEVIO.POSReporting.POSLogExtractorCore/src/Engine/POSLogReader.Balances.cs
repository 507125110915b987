/*
 * Reads the balance and control parts of a POSLog XML document into lists and objects held on the
 * reader. ReadPOSLogBalance asks GetBalanceTransaction to find the BalanceTransaction element,
 * which also stores the balance date, offset and shift ID in fields. It then turns each
 * BalanceTender into flat BalanceInfo rows in listBalances and adds rows for batch, inbound
 * change, outbound change and drawer money through AddToBalance. ReadPOSLogBalanceTransaction
 * builds one structured BalanceTransaction, and ProcessBalanceTenders adds its tender list.
 * ReadPOSLogControlTransaction switches on the control type to add entries to
 * listControlTransactions or listTenderControls.
 */
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public partial class POSLogReader : IPOSLogReader
    {
        #region ReadPOSLogBalance
        /// <summary>
        /// Adds nothing when there is no BalanceTransaction or it has no BalanceTenders element, so
        /// batch, change and drawer rows are then skipped as well.
        /// </summary>
        public void ReadPOSLogBalance()
        {
            XElement balanceTransaction;
            // Besides finding the tenders, this call sets balanceDate, balanceDateOffset and
            // shiftId, which every row built below copies, so it must run before any row is
            // created.
            IEnumerable<XElement> elements = GetBalanceTransaction(POSLogXml, Ns, out balanceTransaction);
            if (elements == null)
                return;

            // Type, RetailStoreID, WorkStationID and OperatorID must all be present as attributes,
            // or reading Value throws.
            BalanceType type = balanceTransaction.Attribute("Type").Value.ToEnum<BalanceType>();
            ReferenceInfo reference = new ReferenceInfo() { RetailStoreID = balanceTransaction.Attribute("RetailStoreID").Value, WorkStationID = balanceTransaction.Attribute("WorkStationID").Value, Number = balanceTransaction.Attribute("OperatorID").Value };
            // The reference is narrowed by balance type: Store keeps only the store ID, Device
            // keeps store and workstation, Cashier keeps store and operator (OperatorID is held in
            // Number), and any other type keeps all three. This one object is passed to every row
            // built here and in AddToBalance.
            if (type == BalanceType.Store)
            {
                reference.Number = null;
                reference.WorkStationID = null;
            }
            else if (type == BalanceType.Device)
            {
                reference.Number = null;
            }
            else if (type == BalanceType.Cashier)
            {
                reference.WorkStationID = null;
            }

            BalanceInfo balanceInfo;
            // Each BalanceTender yields at most one top-level row; Credit tenders are skipped
            // entirely.
            foreach (XElement e in elements)
            {
                balanceInfo = new BalanceInfo(reference)
                {
                    BalanceDate = balanceDate,
                    BalanceDateOffset = balanceDateOffset,
                    TenderType = e.Attribute("TenderType").Value,
                    ShiftId = shiftId
                };

                if (balanceInfo.TenderType != "Credit")
                {
                    // First() throws when a tender has no BalanceTenderUnits of Type "Total"; that
                    // element feeds the amount, currency and control amount below.
                    XElement BalanceTenderValue = e.Elements(Ns + "BalanceTenderUnits").Where(e1 => e1.Attribute("Type").Value == "Total").First();

                    // Cash sums the face amounts of all Amount_Balance entries under Total and
                    // keeps one CurrencyDetails child per entry; for example entries with face
                    // amounts 100 and 50 give Amount 150.
                    if (balanceInfo.TenderType == "Cash")
                    {
                        decimal amount = 0;
                        // A cash tender whose Total has no BalanceAmounts is dropped: continue
                        // skips the control amount and the final Add.
                        if (!BalanceTenderValue.Elements(Ns + "BalanceAmounts").Any())
                            continue;

                        IEnumerable<XElement> elements1 = BalanceTenderValue.Element(Ns + "BalanceAmounts").Elements(Ns + "Amount_Balance");
                        balanceInfo.CurrencyDetails = new List<BalanceInfo>();
                        foreach (XElement e2 in elements1)
                        {
                            // The face amount is passed through TrimDecimals before conversion,
                            // while CurrencyAmount below is converted from Amount without it.
                            amount += ToDecimal(e2.Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                            balanceInfo.CurrencyDetails.Add(new BalanceInfo()
                            {
                                WorkstationID = balanceInfo.WorkstationID,
                                OperatorID = balanceInfo.OperatorID,
                                RetailStoreID = balanceInfo.RetailStoreID,
                                BalanceDate = balanceInfo.BalanceDate,
                                BalanceDateOffset = balanceInfo.BalanceDateOffset,
                                ShiftId = balanceInfo.ShiftId,
                                TenderType = balanceInfo.TenderType,
                                Currency = e2.Element(Ns + "CurrencyCode").Value,
                                Amount = ToDecimal(e2.Element(Ns + "OriginalFaceAmount").Value.TrimDecimals()),
                                CurrencyAmount = ToDecimal(e2.Element(Ns + "Amount").Value)
                            });
                        }

                        balanceInfo.Amount = amount;
                        // With several currencies the top row carries only the first entry's
                        // currency code, although Amount adds up all entries.
                        balanceInfo.Currency = BalanceTenderValue.Element(Ns + "BalanceAmounts").Elements(Ns + "Amount_Balance").First().Element(Ns + "CurrencyCode").Value;
                        balanceInfo.SubInfos = new List<BalanceInfo>();

                        // Each Value unit that has BalanceAmounts adds one sub-row per
                        // Amount_Balance, tagged with that unit's TypeValue attribute.
                        foreach (XElement e2 in e.Elements(Ns + "BalanceTenderUnits").Where(e1 => e1.Attribute("Type").Value == "Value"))
                        {
                            if (e2.Elements(Ns + "BalanceAmounts").Any())
                            {
                                foreach (XElement e3 in e2.Element(Ns + "BalanceAmounts").Elements(Ns + "Amount_Balance"))
                                {
                                    balanceInfo.SubInfos.Add(new BalanceInfo()
                                    {
                                        WorkstationID = balanceInfo.WorkstationID,
                                        OperatorID = balanceInfo.OperatorID,
                                        RetailStoreID = balanceInfo.RetailStoreID,
                                        BalanceDate = balanceInfo.BalanceDate,
                                        BalanceDateOffset = balanceInfo.BalanceDateOffset,
                                        ShiftId = balanceInfo.ShiftId,
                                        TenderType = balanceInfo.TenderType,
                                        TypeValue = e2.Attribute("TypeValue").Value,
                                        Currency = e3.Element(Ns + "CurrencyCode").Value,
                                        Amount = ToDecimal(e3.Element(Ns + "Amount").Value.TrimDecimals())
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other tenders read only the first Amount_Balance; without BalanceAmounts
                        // the row is still added, with Amount and Currency left at their defaults.
                        if (BalanceTenderValue.Elements(Ns + "BalanceAmounts").Any())
                        {
                            balanceInfo.Amount = ToDecimal(BalanceTenderValue.Element(Ns + "BalanceAmounts").Elements(Ns + "Amount_Balance").First().Element(Ns + "OriginalFaceAmount").Value.TrimDecimals());
                            balanceInfo.Currency = BalanceTenderValue.Element(Ns + "BalanceAmounts").Elements(Ns + "Amount_Balance").First().Element(Ns + "CurrencyCode").Value;

                            // A negative total becomes one Out sub-row with the sign flipped, so
                            // -25 gives Out 25.
                            if (balanceInfo.Amount < 0)
                            {
                                balanceInfo.SubInfos = new List<BalanceInfo>();

                                balanceInfo.SubInfos.Add(new BalanceInfo()
                                {
                                    WorkstationID = balanceInfo.WorkstationID,
                                    OperatorID = balanceInfo.OperatorID,
                                    RetailStoreID = balanceInfo.RetailStoreID,
                                    BalanceDate = balanceInfo.BalanceDate,
                                    BalanceDateOffset = balanceInfo.BalanceDateOffset,
                                    ShiftId = balanceInfo.ShiftId,
                                    TenderType = balanceInfo.TenderType,
                                    TypeValue = "Out",
                                    Currency = balanceInfo.Currency,
                                    Amount = balanceInfo.Amount * -1
                                });
                            }
                        }
                    }

                    // For GiftCard and CreditNote the sub-rows set above are replaced by exactly
                    // two rows, Out then In. In sums the first face amount of Value units with
                    // TypeValue "3" and Out sums all other Value units; every Value unit must
                    // carry BalanceAmounts with an Amount_Balance, or First throws. Units of 40
                    // with TypeValue 3 and 10 with TypeValue 5 give Out 10 and In 40.
                    if (balanceInfo.TenderType == "GiftCard" || balanceInfo.TenderType == "CreditNote")
                    {
                        IEnumerable<XElement> layawayElements = e.Elements(Ns + "BalanceTenderUnits").Where(e1 => e1.Attribute("Type").Value == "Value");
                        IEnumerable<XElement> inElements = layawayElements.Where(e1 => e1.Attribute("TypeValue").Value == "3");
                        IEnumerable<XElement> outElements = layawayElements.Where(e1 => e1.Attribute("TypeValue").Value != "3");

                        decimal outAmount = outElements.Sum(e1 => ToDecimal(e1.Element(Ns + "BalanceAmounts").Elements(Ns + "Amount_Balance").First().Element(Ns + "OriginalFaceAmount").Value.TrimDecimals()));
                        decimal inAmount = inElements.Sum(e1 => ToDecimal(e1.Element(Ns + "BalanceAmounts").Elements(Ns + "Amount_Balance").First().Element(Ns + "OriginalFaceAmount").Value.TrimDecimals()));

                        // With no Value units both sums are 0, so In takes the tender total
                        // instead; a total of 60 gives Out 0 and In 60.
                        if (layawayElements.Count() == 0)
                        {
                            inAmount = balanceInfo.Amount;
                        }

                        balanceInfo.SubInfos = new List<BalanceInfo>();
                        for (int i = 0; i < 2; i++)
                        {
                            balanceInfo.SubInfos.Add(new BalanceInfo()
                            {
                                WorkstationID = balanceInfo.WorkstationID,
                                OperatorID = balanceInfo.OperatorID,
                                RetailStoreID = balanceInfo.RetailStoreID,
                                BalanceDate = balanceInfo.BalanceDate,
                                BalanceDateOffset = balanceInfo.BalanceDateOffset,
                                ShiftId = balanceInfo.ShiftId,
                                TenderType = balanceInfo.TenderType,
                                TypeValue = i == 0 ? "Out" : "In",
                                Currency = balanceInfo.Currency,
                                Amount = i == 0 ? outAmount : inAmount
                            });
                        }
                    }

                    // ControlAmount comes from the first Amount_BalanceControl under Total,
                    // converted without TrimDecimals.
                    if (BalanceTenderValue.Element(Ns + "BalanceControlAmounts") != null)
                    {
                        balanceInfo.ControlAmount = ToDecimal(BalanceTenderValue.Element(Ns + "BalanceControlAmounts").Elements(Ns + "Amount_BalanceControl").First().Element(Ns + "Amount").Value);
                    }

                    listBalances.Add(balanceInfo);
                }
            }

            // When there is no Batch element, null is passed and AddToBalance returns 0 without
            // adding a row; the batch number is looked up the same way.
            AddToBalance(balanceTransaction.Element(Ns + "Batch"), reference, "BatchDetails", batchNumber: balanceTransaction.Element(Ns + "Batch")?.Attribute("BatchNumber")?.Value);
            // The inbound change total is kept because it becomes the control amount of the
            // outbound change row, so the inbound call must come first; a missing inbound element
            // passes 0, not null.
            var valueOutBoundChange = AddToBalance(balanceTransaction, reference, "BalanceInboundChange");
            AddToBalance(balanceTransaction, reference, "BalanceOutboundChange", valueOutBoundChange);

            // The drawer money row carries no currency or sub-rows, only the trimmed amount of the
            // element.
            XElement drawerTender = balanceTransaction.Element(Ns + "Amount_DrawerMoney");
            if (drawerTender != null)
            {
                decimal drawerAmount = ToDecimal(drawerTender.Value.TrimDecimals());
                balanceInfo = new BalanceInfo(reference) { BalanceDate = balanceDate, BalanceDateOffset = balanceDateOffset, ShiftId = shiftId, TenderType = "DrawerMoney", Amount = drawerAmount };
                listBalances.Add(balanceInfo);
            }
        }

        /// <summary>
        /// Maps the element name to its child element name and a tender type, builds one
        /// CurrencyDetails child per child element, then adds one summary row holding the summed
        /// face amount, which it returns. A missing element returns 0 and adds no row, even for a
        /// name the switch does not know; only a present element with an unknown name throws
        /// NotSupportedException.
        /// </summary>
        private decimal AddToBalance(XContainer balanceTransaction, ReferenceInfo reference, string elementName, decimal? controlAmount = null, string batchNumber = null)
        {
            XElement element = balanceTransaction?.Element(Ns + elementName);
            if (element == null)
                return 0;

            string elementValueName = "";
            string tenderType = "";
            switch (elementName)
            {
                case "BatchDetails":
                    elementValueName = "Amount_BatchDetails";
                    tenderType = "DeliveredBalance";
                    break;
                case "BalanceInboundChange":
                    elementValueName = "Amount_InboundChange";
                    tenderType = "InboundChangeBalance";
                    break;
                case "BalanceOutboundChange":
                    elementValueName = "Amount_OutboundChange";
                    tenderType = "OutboundChangeBalance";
                    break;
                default:
                    throw new NotSupportedException($"POSLogExtractorCore AddToBalance: element {elementName} is unknown");
            }

            decimal amount = 0;
            List<BalanceInfo> currencyAmountList = new List<BalanceInfo>();
            foreach (XElement e in element.Elements(Ns + elementValueName))
            {
                // Child rows carry only shift, tender type, amounts and currency, not the
                // reference or balance date of the summary row.
                currencyAmountList.Add(new BalanceInfo()
                {
                    ShiftId = shiftId,
                    TenderType = tenderType,
                    Amount = ToDecimal(e.Element(Ns + "OriginalFaceAmount")?.Value.TrimDecimals()),
                    CurrencyAmount = ToDecimal(e.Element(Ns + "Amount")?.Value),
                    Currency = e.Element(Ns + "CurrencyCode")?.Value


                });
                // The summary amount adds the face amounts only, so children of 20 and 30 give 50
                // whatever their CurrencyAmount values.
                amount += ToDecimal(e.Element(Ns + "OriginalFaceAmount")?.Value.TrimDecimals());
            }

            BalanceInfo balanceInfo = new BalanceInfo(reference)
            {
                BalanceDate = balanceDate,
                BalanceDateOffset = balanceDateOffset,
                ShiftId = shiftId,
                TenderType = tenderType,
                Amount = amount,
                ControlAmount = controlAmount,
                BatchNumber = batchNumber,
                CurrencyDetails = currencyAmountList
            };
            listBalances.Add(balanceInfo);

            return amount;
        }


        /// <summary>
        /// Returns the BalanceTender children of every BalanceTenders element and sets
        /// balanceTransaction to the element they came from. It returns null with a null out value
        /// when any level is missing, but the flag, date and shift fields are already set once a
        /// BalanceTransaction exists, even if it has no tenders.
        /// </summary>
        public IEnumerable<XElement> GetBalanceTransaction(XElement poslogXmlRoot, XNamespace ns, out XElement balanceTransaction)
        {
            XElement posLogTransaction = poslogXmlRoot.Element(ns + "POSLogTransaction");
            if (posLogTransaction != null)
            {
                balanceTransaction = posLogTransaction.Element(ns + "BalanceTransaction");
                if (balanceTransaction != null)
                {
                    // Set as soon as the element exists, before the tender check, so a balance
                    // transaction without tenders is still flagged.
                    TransactionData.IsBalanceTransaction = true;
                    XAttribute balanceDateAttr = balanceTransaction.Attribute("BalanceDate");
                    // Without a BalanceDate attribute the date fields keep whatever value they
                    // held before; the same holds for shiftId.
                    if (balanceDateAttr != null)
                    {
                        // Parse throws FormatException on an unreadable date. balanceDate keeps
                        // only the DateTime part, meaning the clock time as written without its
                        // offset.
                        DateTimeOffset balanceDateParsed = DateTimeOffset.Parse(balanceDateAttr.Value);
                        balanceDate = balanceDateParsed.DateTime;
                        balanceDateOffset = balanceDateParsed;

                        TransactionData.BalanceDate = balanceDate;
                        TransactionData.BalanceDateOffset = balanceDateOffset;
                    }
                    XAttribute shiftAttr = balanceTransaction.Attribute("ShiftID");
                    if (shiftAttr != null)
                    {
                        shiftId = shiftAttr.Value;
                    }

                    var balanceTenders = balanceTransaction.Elements(ns + "BalanceTenders").ToList();

                    if (balanceTenders.Any())
                        return balanceTenders.Elements(ns + "BalanceTender");
                }
            }
            // Reached both when an element is missing and when BalanceTransaction has no
            // BalanceTenders, so callers always get a null out value with a null result.
            balanceTransaction = null;
            return null;
        }
        #endregion

        #region ReadPOSLogBalanceTransaction

        /// <summary>
        /// Stays null until ReadPOSLogBalanceTransaction finds a BalanceTransaction element.
        /// </summary>
        public BalanceTransaction BalanceTransactionData { get => this._balanceTransaction; }
        public List<BalanceTender> BalanceTendersData { get => this._balanceTenders; }

        /// <summary>
        /// Unlike GetBalanceTransaction, this requires the BalanceDate, Type, Iteration,
        /// OperatorID, RetailStoreID and WorkStationID attributes; a missing one throws when Value
        /// is read. Convert.ToByte throws OverflowException above 255, and the store and
        /// workstation IDs must parse as Int32.
        /// </summary>
        public void ReadPOSLogBalanceTransaction()
        {
            if (POSLogXml.Element(Ns + "POSLogTransaction") != null)
            {
                XElement balanceTransaction = POSLogXml.Element(Ns + "POSLogTransaction").Element(Ns + "BalanceTransaction");
                if (balanceTransaction != null)
                {
                    // This local shadows the balanceDate field, so this method leaves the values
                    // used by ReadPOSLogBalance untouched.
                    DateTimeOffset balanceDate = DateTimeOffset.Parse(balanceTransaction.Attribute("BalanceDate").Value);

                    _balanceTransaction = new BalanceTransaction
                    {
                        BalanceType = balanceTransaction.Attribute("Type").Value.ToEnum<BalanceType>(),
                        Date = balanceDate.DateTime,
                        Iteration = Convert.ToByte(balanceTransaction.Attribute("Iteration").Value),
                        OperatorId = balanceTransaction.Attribute("OperatorID").Value,
                        RetailStoreId = Convert.ToInt32(balanceTransaction.Attribute("RetailStoreID").Value),
                        WorkstationId = Convert.ToInt32(balanceTransaction.Attribute("WorkStationID").Value),
                        ShiftId = balanceTransaction.Attribute("ShiftID")?.Value
                    };

                    // BalanceBatches is created, possibly empty, whenever a Batch element exists,
                    // even one without BatchDetails.
                    if (balanceTransaction.Element(Ns + "Batch") != null)
                    {
                        XElement batch = balanceTransaction.Element(Ns + "Batch");
                        string batchNumber = batch?.Attribute("BatchNumber")?.Value;
                        IEnumerable<XElement> batchDetails = batch?.Element(Ns + "BatchDetails")?.Elements(Ns + "Amount_BatchDetails");
                        _balanceTransaction.BalanceBatches = new List<BalanceBatch>();

                        if (batchDetails != null)
                        {
                            foreach (XElement e in batchDetails)
                            {
                                // Every detail shares the batch's number. Amount is read from the
                                // Amount element here, while ReadPOSLogBalance builds its batch
                                // rows from OriginalFaceAmount.
                                BalanceBatch balanceBatch = new BalanceBatch()
                                {
                                    BatchNumber = batchNumber,
                                    Amount = ToDecimal(e?.Element(Ns + "Amount")?.Value.TrimDecimals()),
                                    CurrencyCode = e?.Element(Ns + "CurrencyCode")?.Value
                                };

                                _balanceTransaction.BalanceBatches.Add(balanceBatch);
                            }
                        }
                    }

                    // Note is set only when both Note_Balance and its Note child exist.
                    if (balanceTransaction.Element(Ns + "Note_Balance") != null && balanceTransaction.Element(Ns + "Note_Balance").Element(Ns + "Note") != null)
                    {
                        _balanceTransaction.Note = balanceTransaction.Element(Ns + "Note_Balance").Element(Ns + "Note").Value;
                    }

                   // Tenders are handled last and stored in _balanceTenders, not on
                   // _balanceTransaction.
                   this.ProcessBalanceTenders(balanceTransaction);
                }
            }
        }

        /// <summary>
        /// The list is rebuilt only when at least one BalanceTender exists; otherwise
        /// _balanceTenders keeps its earlier value. Adding goes through BalanceTendersData, which
        /// returns the same list just created.
        /// </summary>
        private void ProcessBalanceTenders(XElement element)
        {
            if (element.Element(Ns + "BalanceTenders") != null && element.Element(Ns + "BalanceTenders").Elements(Ns + "BalanceTender").Any())
            {
                this._balanceTenders = new List<BalanceTender>();

                foreach (XElement balanceTender in element.Element(Ns + "BalanceTenders").Elements(Ns + "BalanceTender"))
                {
                    BalanceTender balance = new BalanceTender
                    {
                        TenderType = balanceTender.Attribute("TenderType").Value.ToEnum<TenderType>()
                    };

                    foreach (XElement units in balanceTender.Elements(Ns + "BalanceTenderUnits"))
                    {
                        // The Type attribute must convert to BalanceTenderUnitsType; it decides
                        // below whether TypeValue is read.
                        BalanceTenderUnitsType type = units.Attribute("Type").Value.ToEnum<BalanceTenderUnitsType>();

                        if (units.Element(Ns + "BalanceAmounts") != null)
                        {
                            foreach (XElement balanceAmounts in units.Element(Ns + "BalanceAmounts").Elements(Ns + "Amount_Balance"))
                            {

                                // Each Amount_Balance becomes one entry and needs Amount,
                                // CurrencyCode, ExchangeRate and ServiceCharge children, or
                                // reading Value throws. TypeValue is parsed as a number only for
                                // Value units and stays null for every other type.
                                balance.BalanceTenderUnits.Add(new BalanceTenderUnits
                                {
                                    Amount = ToDecimal(balanceAmounts.Element(Ns + "Amount").Value.TrimDecimals()),
                                    CurrencyCode = balanceAmounts.Element(Ns + "CurrencyCode").Value,
                                    ExchangeRate = ToDecimal(balanceAmounts.Element(Ns + "ExchangeRate").Value.TrimDecimals()),
                                    ServiceCharge = ToDecimal(balanceAmounts.Element(Ns + "ServiceCharge").Value.TrimDecimals()),
                                    Type = type,
                                    TypeValue = type == BalanceTenderUnitsType.Value ? ToDecimal(units.Attribute("TypeValue").Value.TrimDecimals()) : (decimal?)null
                                });
                            }
                        }
                    }

                    // A tender without any amounts is dropped, so BalanceTendersData can have
                    // fewer items than the XML has BalanceTender elements.
                    if (balance.BalanceTenderUnits.Count > 0)
                    {
                        this.BalanceTendersData.Add(balance);
                    }
                }
            }
        }
        #endregion

        #region ReadPOSLogControlTransaction

        public List<ControlTransactionInfo> ControlTransactionData { get => listControlTransactions; }

        /// <summary>
        /// POSLogTransaction must exist, or the first line throws. Only the first
        /// ControlTransaction and its first ControlType are read.
        /// </summary>
        public void ReadPOSLogControlTransaction()
        {
            if (POSLogXml.Element(Ns + "POSLogTransaction").Elements(Ns + "ControlTransaction").Any())
            {
                XElement controlTransaction = POSLogXml.Element(Ns + "POSLogTransaction").Element(Ns + "ControlTransaction");
                if (controlTransaction.Elements(Ns + "ControlType").Any())
                {
                    string controlType = controlTransaction.Element(Ns + "ControlType").Value;
                    switch (controlType)
                    {
                        // An opened drawer is counted in listTenderControls with a count of 1
                        // instead of being added to the control transaction list.
                        case "OpenDrawer":
                            TenderControlInfo tenderControlInfo = new TenderControlInfo();
                            tenderControlInfo.TenderControlType = controlType;
                            tenderControlInfo.Count = 1;
                            listTenderControls.Add(tenderControlInfo);
                            break;
                        case "SignOn":
                        case "SignOff":
                            var controlTransactionInfo = new ControlTransactionInfo();
                            controlTransactionInfo.ControlType = controlType == "SignOn" ? ControlType.SignOn : ControlType.SignOff;
                            // Single() throws unless exactly one DateTime child exists; the same
                            // text is parsed twice, once to a DateTime and once to an offset
                            // value.
                            controlTransactionInfo.DateTime = DateTime.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value);
                            controlTransactionInfo.DateTimeOffset = DateTimeOffsetParser.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value);
                            listControlTransactions.Add(controlTransactionInfo);
                            break;
                        case "PayTerminalReport":
                            var controlTransactionPayTerminalReportInfo = new ControlTransactionInfo();
                            controlTransactionPayTerminalReportInfo.ControlType = ControlType.PayTerminalReport;
                            controlTransactionPayTerminalReportInfo.DateTime = DateTime.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value);
                            controlTransactionPayTerminalReportInfo.DateTimeOffset = DateTimeOffsetParser.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value);
                            controlTransactionPayTerminalReportInfo.TerminalInfo_PrintText = controlTransaction.Elements(Ns + "TerminalInfo_ControlTransaction").Single().Attribute("PrintText").Value;
                            listControlTransactions.Add(controlTransactionPayTerminalReportInfo);
                            break;
                        case "InboundChange":
                            // InboundChange adds nothing here and hands all reading to
                            // ReadControlTransactionForInboundData.
                            ReadControlTransactionForInboundData();
                            break;
                        case "EndOfBusinessDay":
                            var controlTransactionEOBD = new ControlTransactionInfo();
                            // Counters from every EOBDFinancialCounters element are gathered into
                            // one list, which both lookups below search.
                            var finCounters = controlTransaction.Elements(Ns + "EOBDFinancialCounters").Elements(Ns + "EOBDFinancialCounter")
                                .ToList();
                            controlTransactionEOBD.ControlType = ControlType.EOBD;
                            controlTransactionEOBD.DateTime = DateTime.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value);
                            controlTransactionEOBD.DateTimeOffset = DateTimeOffsetParser.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value);
                            controlTransactionEOBD.GrossPositiveAmount = GetFinancialCounterValue(finCounters, "GrandTotal");
                            controlTransactionEOBD.GrossNegativeAmount = GetFinancialCounterValue(finCounters, "GrandTotalNegative");
                            listControlTransactions.Add(controlTransactionEOBD);
                            break;
                        case "WorkstationStarted":
                            ControlTransactionInfo controlTransactionWsSt = new ControlTransactionInfo
                            {
                                ControlType = ControlType.DeviceOn,
                                DateTime = DateTime.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value),
                                DateTimeOffset = DateTimeOffsetParser.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value)
                            };

                            // Each startup message needs both Device and Message attributes;
                            // without the container the entry is added with no messages.
                            if (controlTransaction.Elements(Ns + "WorkstationStartupMessages").Any())
                            {
                                foreach (XElement messageTransac in controlTransaction.Elements(Ns + "WorkstationStartupMessages")
                                            .Elements(Ns + "WorkstationStartupMessage"))
                                {
                                    var info = new WorkstationStartupMessage()
                                    {
                                        Device = messageTransac.Attribute("Device").Value,
                                        Message = messageTransac.Attribute("Message").Value
                                    };
                                    controlTransactionWsSt.WorkstationStartupMessages.Add(info);
                                }
                            }

                            listControlTransactions.Add(controlTransactionWsSt);
                            break;
                        case "ReceiptCopy":
                            ControlTransactionInfo controlTransactionReceiptCopy = new ControlTransactionInfo
                            {
                                ControlType = ControlType.ReceiptCopy,
                                DateTime = DateTime.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value),
                                DateTimeOffset = DateTimeOffsetParser.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value)
                            };

                            if (controlTransaction.Elements(Ns + "ReceiptCopySaleTotal").Any())
                            {
                                // First throws when ReceiptCopySaleTotal elements exist but none
                                // has Type "Amount"; without any such element Amount keeps its
                                // default.
                                controlTransactionReceiptCopy.Amount = ToDecimal(controlTransaction.Elements(Ns + "ReceiptCopySaleTotal").First(a => a.Attribute("Type").Value == "Amount").Element(Ns + "Amount").Value);
                            }

                            listControlTransactions.Add(controlTransactionReceiptCopy);
                            break;
                        case "PriceChangeRequest":
                            ControlTransactionInfo controlTransactionPriceRequest = new ControlTransactionInfo
                            {
                                ControlType = ControlType.PriceChangeRequest,
                                DateTime = DateTime.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value),
                                DateTimeOffset = DateTimeOffsetParser.Parse(controlTransaction.Elements(Ns + "DateTime").Single().Value),
                            };

                            // PriceChangeData, ArticleID and both old and new price elements must
                            // exist; each price pairs its currency code with its face amount, old
                            // value first.
                            var priceChangeData = controlTransaction.Element(Ns + "PriceChangeData");
                            controlTransactionPriceRequest.PriceChangeEAN = priceChangeData.Element(Ns + "ArticleID").Value;
                            controlTransactionPriceRequest.PriceChange = new PriceChange(
                                    new Money(priceChangeData.Element(Ns + "PriceChangeData_Old").Element(Ns + "CurrencyCode").Value, ToDecimal(priceChangeData.Element(Ns + "PriceChangeData_Old").Element(Ns + "OriginalFaceAmount").Value)),
                                    new Money(priceChangeData.Element(Ns + "PriceChangeData_New").Element(Ns + "CurrencyCode").Value, ToDecimal(priceChangeData.Element(Ns + "PriceChangeData_New").Element(Ns + "OriginalFaceAmount").Value))
                                );

                            listControlTransactions.Add(controlTransactionPriceRequest);
                            break;
                        case "LabelOrder":
                        case "EmergencyPriceChange":
                            // These types keep only their name in ControlTypeDetails and carry no
                            // date.
                            ControlTransactionInfo controlTransactionOthers = new ControlTransactionInfo
                            {
                                ControlType = ControlType.NotSupportedInARTS,
                                ControlTypeDetails = controlType,
                            };
                            listControlTransactions.Add(controlTransactionOthers);
                            break;
                        case "StartShift":
                            {
                                ControlTransactionInfo controlTransactionStartShift = new ControlTransactionInfo();
                                string balanceAmount = controlTransaction.Element(Ns + "BalanceAmount")?.Value;
                                controlTransactionStartShift.ControlType = ControlType.StartShift;
                                // Shift entries use the first DateTime through
                                // DateTimeOffset.Parse and leave DateTime unset; a missing or
                                // blank BalanceAmount gives 0.
                                controlTransactionStartShift.DateTimeOffset = DateTimeOffset.Parse(controlTransaction.Element(Ns + "DateTime").Value);
                                controlTransactionStartShift.Amount = string.IsNullOrWhiteSpace(balanceAmount) ? default(decimal) : ToDecimal(balanceAmount);
                                controlTransactionStartShift.ShiftId = controlTransaction.Element(Ns + "ShiftID")?.Value;
                                listControlTransactions.Add(controlTransactionStartShift);
                            }
                            break;
                        case "EndShift":
                            {
                                ControlTransactionInfo controlTransactionEndShift = new ControlTransactionInfo();
                                controlTransactionEndShift.ControlType = ControlType.EndShift;
                                controlTransactionEndShift.DateTimeOffset = DateTimeOffset.Parse(controlTransaction.Element(Ns + "DateTime").Value);
                                controlTransactionEndShift.ShiftId = controlTransaction.Element(Ns + "ShiftID")?.Value;
                                listControlTransactions.Add(controlTransactionEndShift);
                            }
                            break;
                        // Control types not listed are ignored and add nothing.
                        default:
                            break;
                    }
                }
            }

            // This check runs on every call, apart from the control type switch, so one call can
            // add two entries. The TransactionType attribute must exist.
            string transactionType = POSLogXml.Element(Ns + "POSLogTransaction").Attribute("TransactionType").Value;
            if (transactionType == "ArticleList" || transactionType == "InternalTransferToCustomer")
            {
                ControlTransactionInfo controlTransactionOthers = new ControlTransactionInfo
                {
                    ControlType = ControlType.NotSupportedInARTS,
                    ControlTypeDetails = transactionType,
                };
                listControlTransactions.Add(controlTransactionOthers);
            }
        }
        #endregion
    }
}

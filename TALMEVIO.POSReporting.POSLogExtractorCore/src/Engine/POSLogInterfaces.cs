/*
 * Defines the shared enums of the POSLog engine and IPOSLogReader, the contract for pulling typed
 * records out of a POSLog. Every Read method returns void, so callers get results only through the
 * reader's get-only properties. Transaction, balance transaction and flight data are each a single
 * object, and every other record kind is a List. The interface fixes no call order between the
 * Read methods; any such order is up to its implementations.
 */
using System;
using System.Collections.Generic;
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Configurator;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Members carry no explicit values, so Normal is 0 and is what an unset field or
    /// default(ArticlePriceType) reads as; the same holds for the first member of every enum in
    /// this file.
    /// </summary>
    public enum ArticlePriceType { Normal, Member, Customer, CustomerGroup, Happy, Sale, ProjectPrice, NetCostMarkupPrice }

    /// <summary>
    /// Article type of a price-check line; written into ArticleInfo.ArticleType as text.
    /// </summary>
    public enum ArticleType { Lookup }

    public enum BalanceTenderUnitsType { Total, Value }

    public enum BalanceType { Workstation, Cashier, Store, Shift, Device }

    public enum BonusRewardPercentEffect { Actual, Extra }

    /// <summary>
    /// Sign convention of discount records: ToRight is a return line, whose amounts and quantities are negated.
    /// </summary>
    public static class CalculationDirection { public const Direction ToRight = Direction.Return; }

    /// <summary>
    /// Shares the names OnHold and Unfinished with ReferenceType but not all the numbers:
    /// Unfinished is 6 here and 5 there, so converting between the two must go by name, not by
    /// integer cast.
    /// </summary>
    public enum CancelFlagReasonType { None, OnHold, Cancel, ReStarted, Expired, SocialControl, Unfinished, AuditCancelled, PriceLookup }

    public enum ChangeActionType { None, Add, Update, Delete }

    public enum CommunicationChannelType { Email, Sms }

    public enum ControlType { SignOn, SignOff, PayTerminalReport, EOBD, ReceiptCopy, PriceChangeRequest, DeviceOn, NotSupportedInARTS, TrainingReceipt, StartShift, EndShift }

    public enum CustomerTransactionType { Information, Insert, Update, Delete }

    public enum DeliveryType { InStore, Warehouse, HomeDelivery }

    /// <summary>
    /// In is 0, Out 1, Return 2 and Inbound 3; CalculationDirection.ToRight refers to Return, so
    /// renaming or removing that member breaks it.
    /// </summary>
    public enum Direction { In, Out, Return, Inbound }

    public enum DiscountEffect { Percent, Amount, AmountDirect }

    /// <summary>
    /// NoEffect is member 13 of 21, not 0, so an unset value reads as
    /// CheapestConditionItemPercentDiscount rather than as no effect.
    /// </summary>
    public enum DiscountGroupEffectType { CheapestConditionItemPercentDiscount, CheapestConditionItemAmountDiscount, CheapestConditionItemPriceChange, ConditionItemsPercentDiscount, ConditionItemsAmountDiscount, ConditionItemsTotal, EffectItems, SubtotalPercentDiscount, SubtotalAmountDiscount, SubtotalPriceChange, GenerateGiftCard, BonusPointsFactor, BonusPointsAmountExtra, NoEffect, BonusRewardPercent, BonusRewardAmount, BonusRewardPercentExtra, PercentDiscountOnOrdinaryPrice, PercentDiscountOnMostExpensiveOrdinaryPrice, ConditionItemsCostPricePercentageIncrease, AmountDiscountOnOrdinaryPrice }

    public enum DiscountType { Line, Subtotal, Group, CustomerGroup, CustomerGroupSingleItem, ArticleBundle, Model, MemberPrice, CampaignPrice, Regular }

    public enum Discounts { NoDiscount, Subtotal, TotalDiscount, Line, Group, MemberPrice, CampaignPrice }

    public enum ExpirationType { None, BestBefore, UseBy }

    public enum GiftCardRecipientIdType { PhoneNumber, Email, Other }

    public interface IPOSLogReader
    {
        int Version { get; }

        TransactionInfo TransactionData { get; }

        BalanceTransaction BalanceTransactionData { get; }

        List<ArticleInfo> ArticlesData { get; }

        List<TenderInfo> TendersData { get; }

        List<PaymentAuthorizationInfo> PaymentAuthorizationData { get; }

        List<TenderControlInfo> TenderControlData { get; }

        List<BalanceInfo> BalanceData { get; }

        List<PackageInfo> PackageData { get; }

        List<EndOfBusinessDayInfo> EndOfBusinessDayData { get; }

        List<ControlTransactionInfo> ControlTransactionData { get; }

        List<CustomerInfo> CustomerData { get; }

        List<PaymentOnAccountInfo> PaymentOnAccountData { get; }

        List<SurveyInfo> SurveyData { get; }

        List<CustomerOrderInfo> CustomerOrderData { get; }

        List<BalanceTender> BalanceTendersData { get; }

        List<CouponInfo> CouponData { get; }

        List<KitchenOrderInfo> KitchenOrderData { get; }

        List<ArticleInfo> OrderArticlesData { get; }

        FlightInfo FlightInfoData { get; }

        void ReadPOSLogBase();

        void ReadPOSLogTransaction();

        /// <summary>
        /// Overload with three bool flags and an int-to-int dictionary; the interface sets no rule
        /// for a null dictionary, so that case is left to each implementation.
        /// </summary>
        void ReadPOSLogTransaction(bool removePrefix, bool switchRetailStoreId, Dictionary<int, int> dic, bool convertNotePosLogToTrailerText);

        /// <summary>
        /// The Obsolete attribute has no error flag, so calls still compile, with a warning;
        /// omitting the argument passes false.
        /// </summary>
        [Obsolete("Use ReadPosLogArticlesOptions overload instead.")]
        void ReadPOSLogArticles(bool keepArticlesWithOnlyDeliveredNowQuantity = false);

        /// <summary>
        /// Replaces the bool overload and takes its settings as one ReadPosLogArticlesOptions
        /// object.
        /// </summary>
        void ReadPOSLogArticles(ReadPosLogArticlesOptions options);

        void ReadPOSLogTenders();

        void ReadPOSLogCoupons();

        void ReadPOSLogTenderControl();

        void ReadPOSLogBalance();

        void ReadPOSLogPackages();

        void ReadPOSLogEndOfBusinessDayTransaction();

        void ReadPOSLogControlTransaction();

        void ReadPOSLogCustomers();

        void ReadPaymentOnAccount();

        /// <summary>
        /// Unlike most Read methods it has no property named after it, so interface callers can see
        /// its output only through the existing properties.
        /// </summary>
        void ReadPOSLogPriceChecks();

        void ReadPOSLogSurveys();

        void ReadPOSLogCustomerOrders();

        void ReadPOSLogBalanceTransaction();

        void ReadPOSLogKitchenOrders();

        void ReadPOSLogPaymentAuthorizations();

        void ReadPOSLogOrderArticles();

        void ReadPOSLogFlightInfo();
    
    }

    public enum LineItemReferenceType { LineItemToReturnFor, LineItemDepositSale, LineItemGiftReceipt, LineItemCreatedFor }

    public enum MemberType { Undefined, Personal, Bonus, Account }

    public enum OrderSource { BackOffice, Store, Webshop, ServiceOrder }

    /// <summary>
    /// Unknown is the only member, so the only named value is 0; other integers can still be cast
    /// in and will print as numbers.
    /// </summary>
    public enum OrderStatus { Unknown }

    public enum OrderType { CustomerOrder, Offer }

    public enum PaymentStatus { Unknown }

    /// <summary>
    /// Value of a Prices_Article Type attribute.
    /// </summary>
    public enum PriceType { UnitPrice }

    public enum PriceSource { Database, Barcode, CashierFinal, UserOverriden }

    public enum ReasonCodesTypes { NoReasonCode, Return, Discount, PayedIn, PayedOut, LineDiscount, ActionCode }

    public enum ReferenceType { None, OnHold, ReceiptToInvert, ReceiptCopy, ReceiptToReturnFor, Unfinished, ReceiptToAddCustomer, Receipt, Security_GiftCard, Security_CreditNote, ArticleServiceReceipt, DepositSaleReceipt, TaxRefund }

    public enum SecurityType { NA, CreditNote, GiftCard_PrePrint, GiftCard_Autogenerate, GiftCard_Recharge, GiftCard_Preload }

    public enum SubtotalDiscountBehavior { None, OverrideCustomerDiscountWithManual, BlockCustomerDiscount, CustomerDiscountExclusive }

    public enum SubtotalDiscountTypes { CustomerDiscount }

    /// <summary>
    /// Cash is 0, so an unset tender type reads as Cash and cannot be told apart from a real cash
    /// tender by value alone.
    /// </summary>
    public enum TenderType { Cash, CreditDebit, ECreditDebit, Check, Credit, GiftCard, CreditNote, Finance, Coupon, DepositRefund, CashBack, CreditDebitOffline, DeliveredBalance, GiftCardForeign, CreditNoteForeign, OutboundChangeBalance, InboundChangeBalance, DrawerMoney }

    /// <summary>
    /// Normal is 0 and the 18 members run to PutAwayItems at 17; inserting a member anywhere but
    /// the end renumbers everything after it.
    /// </summary>
    public enum TransactionType { Normal, Breakage, InternalUse, DockingArea, StockAdjustment, Inventory, InternalTransfer, ArticleOrder, ArticleList, ReturnDefectItem, InternalTransferToCustomer, ArticleService, PostRegisterCustomer, DepositSale, ReturnItem, InventoryStockAdjustment, PostRegisterGiftReceipt, PutAwayItems }

    public enum ValidationMode { None, Online, Offline }




}

namespace SurveillanceService.Contract.Surveillance
{
    /// <summary>
    /// System.Text.Json writes enums as numbers by default, so declaration order fixes the values.
    /// Unknown is 0, the default.
    /// </summary>
    public enum SurveillanceType
    {
        Unknown,
        Information,
        /// <summary>
        /// The sale have finished in the assortment in Sale the POS plugin is used by to create the sale. 
        /// A message should be sent here to Item Surveillance to initiate the WaitingForSale period if Item Surveillance is used. 
        /// The sale will typically be payed for at the till by presenting the payment card, the locally printed receipt (once the card matches the recepits a valid check have been made for items bought with an age limit), or by asking a salesperson to process the paayment
        /// </summary>
        SaleFinishedInfo,
        /// <summary>
        /// This type of information may be used to indicate sale cancels if the sale is complete. E.g. if it is not paid or required checks have not been done before the sale/cart is cancelled
        /// </summary>
        SaleCancelled,
        /// <summary>
        /// This surveillance type is used to indicate that the sale/cart is considered inactive and not finished. E.g. if there have been a pause in the sale/cart for more than 20 minutes or so. 
        /// If such a pause have occurred, a new sale id must be requested (e.g. by raising the AgeVerification)
        /// </summary>
        SaleInactive,
        AgeVerification,
        AssistanceRequired,
        /// <summary>
        /// Should prompt a control of the cart/articles since it usually indicates that there is smoke in the vicinity or that there is doubt whether all articles have been added to the sale or not.
        /// </summary>
        VisualControl,
        UnknownItem,
        EmptyPaper,
        OfflineBank,
        LowTotalControl,
        EmployeeControl,
        ArticleRemovalControl,
        ItemsControl,
        SaleStarted,
        AlarmItem,
        ItemNotForSale,
        SubstanceItems,
        ReceivingAssistance,
        ForceControl,
        PaperNearEmpty,
        CoverOpen,
        ItemsNeedSealing,
        InvalidFlight,
        SignatureRequired,
        /// <summary>
        /// 26 equals the implicit count, so there is no gap. Inserting a member above would make
        /// SignatureRequired 26 too, which C# allows as a silent duplicate, while QuotaExceeded
        /// through CustomerSelectedAnotherItem keep 26 to 31.
        /// </summary>
        QuotaExceeded = 26,
        IncreaseRandomControlFrequency,
        BagDispenserProblem,
        BagDispenserEmpty,
        ItemWasNotScanned,
        /// <summary>
        /// Last member, value 31. Append new types after it.
        /// </summary>
        CustomerSelectedAnotherItem,
        /// <summary>
        /// Types the app handles that have no request class of their own (value 32 onwards).
        /// </summary>
        ControlTriggered,
        ResetControl,
        NotificationType,
        SaleInformation,
        CurrentPaymentMethod,
        MinAge,
        MinAgeOverride,
        VisualInspection,
        InactivityTimeout,
        ActiveCart
    }
}

/*
 * Describes one surveillance event for a cart as a message made of a SurveillanceType tag, a
 * loosely typed Details payload, optional display texts and, for some types, the ongoing sale's
 * information. Each static factory pairs one SurveillanceType value with its matching details
 * class and fills in header, POS unit and cart ID, so callers never set the tag and payload
 * separately. Details is declared as object, so it can hold either a concrete details instance or
 * a JSON value. DetailsAs<T> handles both forms by serializing whatever is stored and converting
 * that JSON into the requested details type. The parameterless constructor is the one
 * System.Text.Json uses, and it starts header, POS unit and cart ID with non-null defaults.
 */
using System;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.Surveillance
{
    /// <summary>
    /// Header and PosUnit are assigned here but not declared, so they are members inherited from
    /// SurveillanceMessage. None of the setters or factories check the [Required] attributes; those
    /// only take effect where DataAnnotations validation is run on an instance.
    /// </summary>
    public class SurveillanceRequest : SurveillanceMessage
    {
        /// <summary>
        /// nameof yields the text SurveillanceRequest at compile time, so this constant stays equal
        /// to the class name if the class is renamed.
        /// </summary>
        public const string SignalRTarget = nameof(SurveillanceRequest);

        /// Identificates a specific cart
        [Required]
        public string CartID { get; set; }

        /// Informations about ongoing sell in the cart
        public SurveillanceSaleInformation SurveillanceSaleInformation { get; set; }

        /// Details to be shown to the user
        public string MessageText { get; set; }

        /// Details to be shown to the user in detail view if <see cref="Details" /> is not set
        public string ShortMessageText { get; set; }

        /// Type of Surveillance 
        [Required]
        public SurveillanceType SurveillanceType { get; set; }

        /// Specific details about the <see cref="SurveillanceType" />
        [Required]
        public object Details { get; set; }

        /// <summary>
        /// Works in two steps: Details is written to a JSON string, then the ToClass&lt;T&gt;
        /// extension turns that string into T. Because the argument's static type is object,
        /// System.Text.Json serializes the runtime type, so a stored AgeVerificationRequest keeps
        /// all its public properties. A JsonElement left by deserialization is written back as its
        /// own JSON text. A null Details becomes the text null. No check ties T to
        /// SurveillanceType, so the caller must pick the details class that matches the tag.
        /// </summary>
        public T DetailsAs<T>() where T : SurveillanceRequestDetails => JsonSerializer.Serialize(Details).ToClass<T>();

        /// <summary>
        /// Marks this parameterless constructor for System.Text.Json, which then fills the
        /// properties through their public setters after construction.
        /// </summary>
        [JsonConstructor]
        public SurveillanceRequest() : base()
        {
            // These defaults apply whenever the JSON omits a field or an object initializer does
            // not set one, so a fresh instance starts without null header, POS unit or cart ID.
            Header = new SignalRMessageHeader();
            PosUnit = new Common.PosUnit();
            // An empty string rather than null, so code reading CartID on a fresh instance does
            // not meet null unless a null is set later.
            CartID = String.Empty;
        }

        /// <summary>
        /// Stores the three values as given, with no null checks, and leaves every other property
        /// at its default. SurveillanceSaleInformation, texts and Details stay null and
        /// SurveillanceType keeps its enum default until an initializer sets them. The cardID
        /// parameter is the value stored in CartID.
        /// </summary>
        public SurveillanceRequest(SignalRMessageHeader header, PosUnit posUnit, string cardID) : base()
        {
            Header = header;
            PosUnit = posUnit;
            CartID = cardID;
        }

        #region CreateMethods
        /// <summary>
        /// Builds an Information request; like the other factories without a sales-information
        /// parameter, it leaves SurveillanceSaleInformation null. Both text parameters default to
        /// null when omitted.
        /// </summary>
        public static SurveillanceRequest CreateInformationRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, InformationMessageRequest informationMessageRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.Information,
                Details = informationMessageRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Tags the request SaleFinishedInfo and stores the given details object as it is, without
        /// converting it to JSON.
        /// </summary>
        public static SurveillanceRequest CreateSaleFinishedInfoRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SaleFinishedInfoRequest saleFinishedInfoRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.SaleFinishedInfo,
                Details = saleFinishedInfoRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Same shape as the sale-finished factory, but with the SaleCancelled tag and a
        /// SaleCancelledRequest payload.
        /// </summary>
        public static SurveillanceRequest CreateSaleCancelledRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SaleCancelledRequest saleCancelledRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.SaleCancelled,
                Details = saleCancelledRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// SaleInactive requests carry no sale information; only the tag, payload and optional
        /// texts are set.
        /// </summary>
        public static SurveillanceRequest CreateSaleInactiveRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SaleInactiveRequest saleInactiveRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.SaleInactive,
                Details = saleInactiveRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// First of the factories that also take SurveillanceSaleInformation and attach it, so the
        /// receiver sees the cart's ongoing sale together with the AgeVerification details. The
        /// parameter named ageControlRequest has the type AgeVerificationRequest.
        /// </summary>
        public static SurveillanceRequest CreateAgeControlRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, AgeVerificationRequest ageControlRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.AgeVerification,
                Details = ageControlRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Attaches sale information and stores the AssistanceRequiredRequest directly in Details
        /// under the AssistanceRequired tag.
        /// </summary>
        public static SurveillanceRequest CreateAssistanceRequiredRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, AssistanceRequiredRequest assistanceRequiredRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.AssistanceRequired,
                Details = assistanceRequiredRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// VisualControl variant; like its neighbours, it passes salesInformation through
        /// unchecked, so a null argument leaves the property null.
        /// </summary>
        public static SurveillanceRequest CreateVisualControlRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, VisualControlRequest visualControlRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.VisualControl,
                Details = visualControlRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the UnknownItem tag with an UnknownItemRequest and the current sale information.
        /// </summary>
        public static SurveillanceRequest CreateUnknownItemRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, UnknownItemRequest unknownItemRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.UnknownItem,
                Details = unknownItemRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// EmptyPaper variant with sale information; the texts stay null unless they are passed.
        /// </summary>
        public static SurveillanceRequest CreateEmptyPaperRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, EmptyPaperRequest emptyPaperRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.EmptyPaper,
                Details = emptyPaperRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// PaperNearEmpty takes sale information as well, unlike the bag dispenser factories
        /// further down, which take none.
        /// </summary>
        public static SurveillanceRequest CreatePaperNearEmptyRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, PaperNearEmptyRequest paperNearEmptyRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.PaperNearEmpty,
                Details = paperNearEmptyRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the CoverOpen tag with a CoverOpenRequest and the sale information.
        /// </summary>
        public static SurveillanceRequest CreateCoverOpenRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, CoverOpenRequest coverOpenRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.CoverOpen,
                Details = coverOpenRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// OfflineBank variant; the details object is stored as given, so DetailsAs serializes its
        /// runtime type.
        /// </summary>
        public static SurveillanceRequest CreateOfflineBankRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, OfflineBankRequest offlineBankRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.OfflineBank,
                Details = offlineBankRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the LowTotalControl tag with its details and the current sale information.
        /// </summary>
        public static SurveillanceRequest CreateLowTotalControlRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, LowTotalControlRequest lowTotalControlRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.LowTotalControl,
                Details = lowTotalControlRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the EmployeeControl tag with an EmployeeControlRequest and the sale information.
        /// </summary>
        public static SurveillanceRequest CreateEmployeeControlRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, EmployeeControlRequest employeeControlRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.EmployeeControl,
                Details = employeeControlRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the ArticleRemovalControl tag with its details and the sale information.
        /// </summary>
        public static SurveillanceRequest CreateArticleRemovalControlRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, ArticleRemovalControlRequest articleRemovalControlRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.ArticleRemovalControl,
                Details = articleRemovalControlRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the ItemsControl tag with an ItemsControlRequest and the sale information.
        /// </summary>
        public static SurveillanceRequest CreateItemsControlRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, ItemsControlRequest itemsControlRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.ItemsControl,
                Details = itemsControlRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// SaleStarted takes no sale information, so SurveillanceSaleInformation stays null on the
        /// returned request.
        /// </summary>
        public static SurveillanceRequest CreateSaleStartedRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SaleStartedRequest saleStartedRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.SaleStarted,
                Details = saleStartedRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the AlarmItem tag with its details and the sale information.
        /// </summary>
        public static SurveillanceRequest CreateAlarmItemRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, AlarmItemRequest alarmItemRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.AlarmItem,
                Details = alarmItemRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the ItemNotForSale tag with its details and the sale information.
        /// </summary>
        public static SurveillanceRequest CreateItemNotForSaleRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, ItemNotForSaleRequest itemNotForSaleRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.ItemNotForSale,
                Details = itemNotForSaleRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Last of the factories that attach sale information, here under the SubstanceItems tag.
        /// </summary>
        public static SurveillanceRequest CreateSubstanceItemsRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SurveillanceSaleInformation salesInformation, SubstanceItemsRequest substanceItemsRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceSaleInformation = salesInformation,
                SurveillanceType = SurveillanceType.SubstanceItems,
                Details = substanceItemsRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// ForceControl requests carry only the tag, the details and the optional texts; no sale
        /// information is set.
        /// </summary>
        public static SurveillanceRequest CreateForceControlRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, ForceControlRequest forceControlRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.ForceControl,
                Details = forceControlRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// ItemsNeedSealing variant without sale information; the payload is kept as the typed
        /// object.
        /// </summary>
        public static SurveillanceRequest CreateItemsNeedSealingRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, ItemsNeedSealingRequest itemsNeedSealingRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.ItemsNeedSealing,
                Details = itemsNeedSealingRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the InvalidFlight tag with its details and no sale information.
        /// </summary>
        public static SurveillanceRequest CreateInvalidFlightRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, InvalidFlightRequest invalidFlightRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.InvalidFlight,
                Details = invalidFlightRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the SignatureRequired tag with its details and no sale information.
        /// </summary>
        public static SurveillanceRequest CreateSignatureRequiredRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, SignatureRequiredRequest signatureRequiredRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.SignatureRequired,
                Details = signatureRequiredRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Pairs the QuotaExceeded tag with its details and no sale information.
        /// </summary>
        public static SurveillanceRequest CreateQuotaExceededRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, QuotaExceededRequest quotaExceededRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.QuotaExceeded,
                Details = quotaExceededRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Unlike most factories, this one starts from the parameterless constructor and then
        /// overwrites its default header, POS unit and cart ID through the initializer. It also
        /// stores the result of the ToJsonElement extension in Details instead of the details
        /// object itself. DetailsAs still works on that value, because serializing it yields JSON
        /// text that ToClass&lt;T&gt; can read.
        /// </summary>
        public static SurveillanceRequest CreateIncreaseRandomControlFrequencyRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, IncreaseRandomControlFrequencyRequest increaseRandomControlFrequencyRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest()
            {
                Header = header,
                PosUnit = posUnit,
                CartID = cartId,
                SurveillanceType = SurveillanceType.IncreaseRandomControlFrequency,
                Details = increaseRandomControlFrequencyRequest.ToJsonElement(),
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Built the same way as the random-control factory: parameterless constructor, properties
        /// set in the initializer, and Details holding the ToJsonElement result of the
        /// BagDispenserProblemRequest.
        /// </summary>
        public static SurveillanceRequest CreateBagDispenserProblemRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, BagDispenserProblemRequest bagDispenserProblemRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest()
            {
                Header = header,
                PosUnit = posUnit,
                CartID = cartId,
                SurveillanceType = SurveillanceType.BagDispenserProblem,
                Details = bagDispenserProblemRequest.ToJsonElement(),
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Same construction as the bag-dispenser-problem factory, but with the BagDispenserEmpty
        /// tag; no sale information is set.
        /// </summary>
        public static SurveillanceRequest CreateBagDispenserEmptyRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, BagDispenserEmptyRequest bagDispenserEmptyRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest()
            {
                Header = header,
                PosUnit = posUnit,
                CartID = cartId,
                SurveillanceType = SurveillanceType.BagDispenserEmpty,
                Details = bagDispenserEmptyRequest.ToJsonElement(),
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Returns to the three-argument constructor and stores the ItemWasNotScannedRequest
        /// directly, without sale information.
        /// </summary>
        public static SurveillanceRequest CreateItemWasNotScannedRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, ItemWasNotScannedRequest itemWasNotScannedRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.ItemWasNotScanned,
                Details = itemWasNotScannedRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };

        /// <summary>
        /// Last factory; pairs the CustomerSelectedAnotherItem tag with its details object as
        /// given, with no sale information.
        /// </summary>
        public static SurveillanceRequest CreateCustomerSelectedAnotherItemRequest(SignalRMessageHeader header, PosUnit posUnit, string cartId, CustomerSelectedAnotherItemRequest customerSelectedAnotherItemRequest, string messageText = null, string shortMessageText = null)
            => new SurveillanceRequest(header, posUnit, cartId)
            {
                SurveillanceType = SurveillanceType.CustomerSelectedAnotherItem,
                Details = customerSelectedAnotherItemRequest,
                MessageText = messageText,
                ShortMessageText = shortMessageText
            };
        #endregion CreateMethods
    }
}

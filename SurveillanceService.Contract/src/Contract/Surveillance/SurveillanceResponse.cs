/*
 * Builds and reads the response side of a surveillance exchange, which the constant SignalRTarget
 * names as a SignalR target. Each static factory pairs one SurveillanceType with its matching
 * details object, which keeps the tag and the Details payload matched as long as callers go
 * through them. Details is typed object so that one class can carry every kind of details. Readers
 * choose the details class from the tag, either by the factory's pairing or through
 * SurveillanceTypeParser.GetResponseType, and pass it to DetailsAs<T>, which reads Details by way
 * of JSON text.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;
using System.ComponentModel.DataAnnotations;
using PosUnit = SurveillanceService.Contract.Common.PosUnit;

namespace SurveillanceService.Contract.Surveillance
{
    /// <summary>
    /// Header and PosUnit come from SurveillanceMessage; both constructors set them before any
    /// initializer runs.
    /// </summary>
    public class SurveillanceResponse : SurveillanceMessage
    {
        /// <summary>
        /// When this is used as the SignalR target, client handlers must be registered under this
        /// exact string.
        /// </summary>
        public const string SignalRTarget = "SurveillanceResponse";

        /// <summary>
        /// Factories that take messageText leave this null when the argument is omitted; the other
        /// factories never set it.
        /// </summary>
        public string? MessageText { get; set; }

        /// <summary>
        /// Required can't detect an unset enum: the default value still passes, so a response built
        /// without a factory keeps that default.
        /// </summary>
        [Required]
        public SurveillanceType SurveillanceType { get; set; }

        /// <summary>
        /// When System.Text.Json reads an object-typed property, it produces a JsonElement, not the
        /// original class. null! only silences nullable warnings: Details is null until it is set,
        /// and Required then fails validation.
        /// </summary>
        [Required]
        public object Details { get; set; } = null!;

        /// <summary>
        /// Details is serialized using its runtime type, or written as it stands when it is already
        /// a JsonElement, and the text is passed to ToClass&lt;T&gt;. The constraint limits T to
        /// SurveillanceResponseDetails subclasses. Every call serializes again, so repeated reads
        /// repeat that work.
        /// </summary>
        public T DetailsAs<T>() where T : SurveillanceResponseDetails
        {
            return JsonSerializer.Serialize(Details).ToClass<T>();
        }

        /// <summary>
        /// Marked as the constructor for deserialization. It starts Header and PosUnit as new
        /// instances so they are not null when the JSON lacks them, and incoming values then
        /// replace them through their setters.
        /// </summary>
        [JsonConstructor]
        public SurveillanceResponse()
        {
            Header = new SignalRMessageHeader();
            PosUnit = new PosUnit();
        }

        /// <summary>
        /// Used by most factories. It stores header and posUnit as given, without null checks, and
        /// leaves SurveillanceType at its default and Details null until the object initializer
        /// sets them.
        /// </summary>
        public SurveillanceResponse(SignalRMessageHeader header, PosUnit posUnit)
        {
            Header = header;
            PosUnit = posUnit;
        }

        /// <summary>
        /// SaleFinishedInfo tag; GetResponseType(SaleFinishedInfo) returns
        /// SaleFinishedInfoResponse, the class to pass to DetailsAs.
        /// </summary>
        public static SurveillanceResponse CreateSaleFinishedInfoResponse(SignalRMessageHeader header, PosUnit posUnit, SaleFinishedInfoResponse saleFinishedInfoResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.SaleFinishedInfo,
                Details = saleFinishedInfoResponse,
                MessageText = messageText
            };
        }
        
        /// <summary>
        /// SaleCancelled tag, read back with DetailsAs&lt;SaleCancelledResponse&gt;(); MessageText
        /// stays null when messageText is omitted.
        /// </summary>
        public static SurveillanceResponse CreateSaleCancelledResponse(SignalRMessageHeader header, PosUnit posUnit, SaleCancelledResponse saleCancelledResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.SaleCancelled,
                Details = saleCancelledResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// SaleInactive tag with SaleInactiveResponse details, the class the parser's response
        /// table lists for that tag.
        /// </summary>
        public static SurveillanceResponse CreateSaleInactiveResponse(SignalRMessageHeader header, PosUnit posUnit, SaleInactiveResponse saleInactiveResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.SaleInactive,
                Details = saleInactiveResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// Named for age control but tags AgeVerification, the same member that
        /// GetType&lt;AgeVerificationResponse&gt;() resolves; it is in the push-notification set.
        /// </summary>
        public static SurveillanceResponse CreateAgeControlResponse(SignalRMessageHeader header, PosUnit posUnit, AgeVerificationResponse ageControlResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.AgeVerification,
                Details = ageControlResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// AssistanceRequired tag, one of the types in NotificatedSurveillanceTypes.
        /// </summary>
        public static SurveillanceResponse CreateAssistanceRequiredResponse(SignalRMessageHeader header, PosUnit posUnit, AssistanceRequiredResponse assistanceRequiredResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.AssistanceRequired,
                Details = assistanceRequiredResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// VisualControl tag with VisualControlResponse details; also in the push-notification set.
        /// </summary>
        public static SurveillanceResponse CreateVisualControlResponse(SignalRMessageHeader header, PosUnit posUnit, VisualControlResponse visualControlResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.VisualControl,
                Details = visualControlResponse,
                MessageText = messageText
            };
        }
        
        /// <summary>
        /// UnknownItem tag; this type is not in NotificatedSurveillanceTypes.
        /// </summary>
        public static SurveillanceResponse CreateUnknownItemResponse(SignalRMessageHeader header, PosUnit posUnit, UnknownItemResponse unknownItemResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.UnknownItem,
                Details = unknownItemResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// EmptyPaper tag with EmptyPaperResponse details; messageText is copied as given, null
        /// included.
        /// </summary>
        public static SurveillanceResponse CreateEmptyPaperResponse(SignalRMessageHeader header, PosUnit posUnit, EmptyPaperResponse emptyPaperResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.EmptyPaper,
                Details = emptyPaperResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// PaperNearEmpty tag; GetResponseType maps it to PaperNearEmptyResponse.
        /// </summary>
        public static SurveillanceResponse CreatePaperNearEmptyResponse(SignalRMessageHeader header, PosUnit posUnit, PaperNearEmptyResponse paperNearEmpty, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.PaperNearEmpty,
                Details = paperNearEmpty,
                MessageText = messageText
            };
        }

        /// <summary>
        /// CoverOpen tag with CoverOpenResponse details and optional message text.
        /// </summary>
        public static SurveillanceResponse CreateCoverOpenResponse(SignalRMessageHeader header, PosUnit posUnit, CoverOpenResponse coverOpenResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.CoverOpen,
                Details = coverOpenResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// OfflineBank tag; like every factory up to CreateSaleStartedResponse, it accepts an
        /// optional messageText.
        /// </summary>
        public static SurveillanceResponse CreateOfflineBankResponse(SignalRMessageHeader header, PosUnit posUnit, OfflineBankResponse offlineBankResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.OfflineBank,
                Details = offlineBankResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// LowTotalControl tag, one of the push-notified control types.
        /// </summary>
        public static SurveillanceResponse CreateLowTotalControlResponse(SignalRMessageHeader header, PosUnit posUnit, LowTotalControlResponse lowTotalControlResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.LowTotalControl,
                Details = lowTotalControlResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// EmployeeControl tag with EmployeeControlResponse details, also push-notified.
        /// </summary>
        public static SurveillanceResponse CreateEmployeeControlResponse(SignalRMessageHeader header, PosUnit posUnit, EmployeeControlResponse employeeControlResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.EmployeeControl,
                Details = employeeControlResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// ArticleRemovalControl tag; DetailsAs&lt;ArticleRemovalControlResponse&gt;() reads it
        /// back.
        /// </summary>
        public static SurveillanceResponse CreateArticleRemovalControlResponse(SignalRMessageHeader header, PosUnit posUnit, ArticleRemovalControlResponse articleRemovalControlResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.ArticleRemovalControl,
                Details = articleRemovalControlResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// ItemsControl tag with ItemsControlResponse details.
        /// </summary>
        public static SurveillanceResponse CreateItemsControlResponse(SignalRMessageHeader header, PosUnit posUnit, ItemsControlResponse itemsControlResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.ItemsControl,
                Details = itemsControlResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// SaleStarted tag. GetResponseType has no SaleStarted arm and throws for it, so these
        /// details are read with DetailsAs&lt;SaleStartedResponse&gt;() directly.
        /// </summary>
        public static SurveillanceResponse CreateSaleStartedResponse(SignalRMessageHeader header, PosUnit posUnit, SaleStartedResponse saleStartedResponse, string? messageText = null)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.SaleStarted,
                Details = saleStartedResponse,
                MessageText = messageText
            };
        }

        /// <summary>
        /// From here on the factories take no messageText, so MessageText is null on every response
        /// they return; this one sets the AlarmItem tag.
        /// </summary>
        public static SurveillanceResponse CreateAlarmItemResponse(SignalRMessageHeader header, PosUnit posUnit, AlarmItemResponse alarmItemResponse)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.AlarmItem,
                Details = alarmItemResponse
            };
        }

        /// <summary>
        /// ItemNotForSale tag with ItemNotForSaleResponse details.
        /// </summary>
        public static SurveillanceResponse CreateItemNotForSaleResponse(SignalRMessageHeader header, PosUnit posUnit, ItemNotForSaleResponse itemNotForSaleResponse)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.ItemNotForSale,
                Details = itemNotForSaleResponse
            };
        }
        
        /// <summary>
        /// SubstanceItems tag, push-notified like AlarmItem and ItemNotForSale.
        /// </summary>
        public static SurveillanceResponse CreateSubstanceItemsResponse(SignalRMessageHeader header, PosUnit posUnit, SubstanceItemsResponse substanceItemsResponse)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.SubstanceItems,
                Details = substanceItemsResponse
            };
        }

        /// <summary>
        /// ReceivingAssistance tag; the parser has a response class for it but no request class,
        /// and it is not push-notified.
        /// </summary>
        public static SurveillanceResponse CreateReceivingAssistanceResponse(SignalRMessageHeader header, PosUnit posUnit, ReceivingAssistanceResponse receivingAssistanceResponse)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.ReceivingAssistance,
                Details = receivingAssistanceResponse
            };
        }

        /// <summary>
        /// InvalidFlight tag with InvalidFlightResponse details.
        /// </summary>
        public static SurveillanceResponse CreateInvalidFlightResponse(SignalRMessageHeader header, PosUnit posUnit, InvalidFlightResponse invalidFlightResponse)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.InvalidFlight,
                Details = invalidFlightResponse
            };
        }

        /// <summary>
        /// ItemsNeedSealing tag; Common.PosUnit is the same type that the PosUnit alias names.
        /// </summary>
        public static SurveillanceResponse CreateItemsNeedSealingResponse(SignalRMessageHeader header, Common.PosUnit posUnit, ItemsNeedSealingResponse itemsNeedSealingResponse)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.ItemsNeedSealing,
                Details = itemsNeedSealingResponse
            };
        }

        /// <summary>
        /// QuotaExceeded tag with QuotaExceededResponse details.
        /// </summary>
        public static SurveillanceResponse CreateQuotaExceededResponse(SignalRMessageHeader header, Common.PosUnit posUnit, QuotaExceededResponse quotaExceededResponse)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.QuotaExceeded,
                Details = quotaExceededResponse
            };
        }

        /// <summary>
        /// SignatureRequired tag with SignatureRequiredResponse details.
        /// </summary>
        public static SurveillanceResponse CreateSignatureRequiredResponse(SignalRMessageHeader header, Common.PosUnit posUnit, SignatureRequiredResponse signatureRequiredResponse)
        {
            return new SurveillanceResponse(header, posUnit)
            {
                SurveillanceType = SurveillanceType.SignatureRequired,
                Details = signatureRequiredResponse
            };
        }

        /// <summary>
        /// Unlike the factories above, this one uses the parameterless constructor, and the
        /// arguments at once replace its new Header and PosUnit. Details holds whatever
        /// ToJsonElement() returns, not the passed instance; DetailsAs&lt;T&gt; serializes either
        /// form the same way.
        /// </summary>
        public static SurveillanceResponse CreateBagDispenserProblemResponse(SignalRMessageHeader header, Common.PosUnit posUnit, BagDispenserProblemResponse bagDispenserProblemResponse)
        {
            return new SurveillanceResponse()
            { 
                Header = header,
                PosUnit = posUnit,
                SurveillanceType = SurveillanceType.BagDispenserProblem, 
                Details = bagDispenserProblemResponse.ToJsonElement()
            };
        }

        /// <summary>
        /// Same pattern as the bag dispenser problem factory, for BagDispenserEmpty;
        /// GetResponseType has no arm for this type and throws.
        /// </summary>
        public static SurveillanceResponse CreateBagDispenserEmptyResponse(SignalRMessageHeader header, Common.PosUnit posUnit, BagDispenserEmptyResponse bagDispenserEmptyResponse)
        {
            return new SurveillanceResponse()
            {
                Header = header,
                PosUnit = posUnit,
                SurveillanceType = SurveillanceType.BagDispenserEmpty,
                Details = bagDispenserEmptyResponse.ToJsonElement()
            };
        }

        /// <summary>
        /// ItemWasNotScanned tag, built the same ToJsonElement way; the type has no arm in either
        /// parser table.
        /// </summary>
        public static SurveillanceResponse CreateItemWasNotScannedResponse(SignalRMessageHeader header, Common.PosUnit posUnit, ItemWasNotScannedResponse itemWasNotScannedResponse)
        {
            return new SurveillanceResponse()
            {
                Header = header,
                PosUnit = posUnit,
                SurveillanceType = SurveillanceType.ItemWasNotScanned,
                Details = itemWasNotScannedResponse.ToJsonElement()
            };
        }

        /// <summary>
        /// CustomerSelectedAnotherItem tag, same ToJsonElement pattern; it is in the push set but
        /// absent from both parser tables, so the reader has to know its details class.
        /// </summary>
        public static SurveillanceResponse CreateCustomerSelectedAnotherItemResponse(SignalRMessageHeader header, Common.PosUnit posUnit, CustomerSelectedAnotherItemResponse customerSelectedAnotherItemResponse)
        {
            return new SurveillanceResponse()
            {
                Header = header,
                PosUnit = posUnit,
                SurveillanceType = SurveillanceType.CustomerSelectedAnotherItem,
                Details = customerSelectedAnotherItemResponse.ToJsonElement()
            };
        }
    }
}

/*
 * Maps between SurveillanceType values and the request and response detail classes. GetType<T>
 * goes from a class to its type by name, while GetRequestType and GetResponseType go from a type
 * to a class through explicit switch tables. The two tables differ: ForceControl and SaleStarted
 * have request classes only, ReceivingAssistance has a response class only, and any type missing
 * from a table throws ArgumentException.
 */
using System;

namespace SurveillanceService.Contract.Surveillance
{
    public static class SurveillanceTypeParser
    {
        /// <summary>
        /// Removes every "Request" and "Response" from the class name and parses what remains as a
        /// SurveillanceType member name. AgeVerificationResponse becomes "AgeVerification" and
        /// parses. When the remainder names no member, ArgumentException is thrown.
        /// </summary>
        public static SurveillanceType GetType<T>()
        {
            // The parse is case-sensitive, so the remaining text must match the member name
            // exactly.
            if (Enum.TryParse(typeof(T).Name.Replace("Request", "").Replace("Response", ""), out SurveillanceType type))
            {
                return type;
            }

            throw new ArgumentException(typeof(T).Name + " is not a valid surveillance request type", typeof(T).Name);
        }

        /// <summary>
        /// AgeVerification gives AgeVerificationRequest, which
        /// GetType&lt;AgeVerificationRequest&gt;() maps back. A type without an arm, such as
        /// ReceivingAssistance, reaches the discard arm and throws ArgumentException.
        /// </summary>
        public static Type GetRequestType(SurveillanceType type) => type switch
        {
            SurveillanceType.SaleFinishedInfo => typeof(SaleFinishedInfoRequest),
            SurveillanceType.SaleCancelled => typeof(SaleCancelledRequest),
            SurveillanceType.SaleInactive => typeof(SaleInactiveRequest),
            SurveillanceType.AgeVerification => typeof(AgeVerificationRequest),
            SurveillanceType.AssistanceRequired => typeof(AssistanceRequiredRequest),
            SurveillanceType.VisualControl => typeof(VisualControlRequest),
            SurveillanceType.UnknownItem => typeof(UnknownItemRequest),
            SurveillanceType.EmptyPaper => typeof(EmptyPaperRequest),
            SurveillanceType.OfflineBank => typeof(OfflineBankRequest),
            SurveillanceType.LowTotalControl => typeof(LowTotalControlRequest),
            SurveillanceType.EmployeeControl => typeof(EmployeeControlRequest),
            SurveillanceType.ArticleRemovalControl => typeof(ArticleRemovalControlRequest),
            SurveillanceType.ItemsControl => typeof(ItemsControlRequest),
            SurveillanceType.SaleStarted => typeof(SaleStartedRequest),
            SurveillanceType.AlarmItem => typeof(AlarmItemRequest),
            SurveillanceType.ItemNotForSale => typeof(ItemNotForSaleRequest),
            SurveillanceType.SubstanceItems => typeof(SubstanceItemsRequest),
            SurveillanceType.ForceControl => typeof(ForceControlRequest),
            SurveillanceType.PaperNearEmpty => typeof(PaperNearEmptyRequest),
            SurveillanceType.CoverOpen => typeof(CoverOpenRequest),
            SurveillanceType.ItemsNeedSealing => typeof(ItemsNeedSealingRequest),
            SurveillanceType.InvalidFlight => typeof(InvalidFlightRequest),
            SurveillanceType.SignatureRequired => typeof(SignatureRequiredRequest),
            SurveillanceType.QuotaExceeded => typeof(QuotaExceededRequest),

            _ => throw new ArgumentException($"{type} is not a valid surveillance request type", nameof(type)),
        };

        /// <summary>
        /// AgeVerification gives AgeVerificationResponse. SaleStarted, ForceControl and the bag
        /// dispenser, not-scanned and selected-another-item types have no arm here and throw. A new
        /// type needs an arm here as well as a factory to be readable through this table.
        /// </summary>
        public static Type GetResponseType(SurveillanceType type) => type switch
        {
            SurveillanceType.SaleFinishedInfo => typeof(SaleFinishedInfoResponse),
            SurveillanceType.SaleCancelled => typeof(SaleCancelledResponse),
            SurveillanceType.SaleInactive => typeof(SaleInactiveResponse),
            SurveillanceType.AgeVerification => typeof(AgeVerificationResponse),
            SurveillanceType.AssistanceRequired => typeof(AssistanceRequiredResponse),
            SurveillanceType.VisualControl => typeof(VisualControlResponse),
            SurveillanceType.UnknownItem => typeof(UnknownItemResponse),
            SurveillanceType.EmptyPaper => typeof(EmptyPaperResponse),
            SurveillanceType.OfflineBank => typeof(OfflineBankResponse),
            SurveillanceType.LowTotalControl => typeof(LowTotalControlResponse),
            SurveillanceType.EmployeeControl => typeof(EmployeeControlResponse),
            SurveillanceType.ArticleRemovalControl => typeof(ArticleRemovalControlResponse),
            SurveillanceType.ItemsControl => typeof(ItemsControlResponse),
            SurveillanceType.AlarmItem => typeof(AlarmItemResponse),
            SurveillanceType.ItemNotForSale => typeof(ItemNotForSaleResponse),
            SurveillanceType.SubstanceItems => typeof(SubstanceItemsResponse),
            SurveillanceType.ReceivingAssistance => typeof(ReceivingAssistanceResponse),
            SurveillanceType.PaperNearEmpty => typeof(PaperNearEmptyResponse),
            SurveillanceType.CoverOpen => typeof(CoverOpenResponse),
            SurveillanceType.ItemsNeedSealing => typeof(ItemsNeedSealingResponse),
            SurveillanceType.InvalidFlight => typeof(InvalidFlightResponse),
            SurveillanceType.SignatureRequired => typeof(SignatureRequiredResponse),
            SurveillanceType.QuotaExceeded => typeof(QuotaExceededResponse),

            _ => throw new ArgumentException($"{type} is not a valid surveillance request type", nameof(type)),
        };
    }
}

/*
 * Request details naming the one receipt item whose alarm is at issue, marked required for
 * validation.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class AlarmItemRequest : SurveillanceRequestDetails
{
    [Required]
    public ReceiptApi.ReceiptItem AlarmItem { get; set; }
}

/*
 * Request details naming the required receipt item to control, plus an optional message that may
 * be null.
 */
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class ItemNotForSaleRequest : SurveillanceRequestDetails
{
    [Required]
    public ReceiptApi.ReceiptItem ControlItem { get; set; }

    public string? Message { get; set; }
}

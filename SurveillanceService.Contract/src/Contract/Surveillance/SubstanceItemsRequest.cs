/*
 * Request details listing the receipt items to control; the list starts as an empty array, so
 * leaving it out of the JSON gives an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class SubstanceItemsRequest : SurveillanceRequestDetails
{
    [Required]
    public IEnumerable<ReceiptApi.ReceiptItem> ControlItems { get; set; } = Array.Empty<ReceiptApi.ReceiptItem>();
}

/*
 * Age-check request details: a required message and performed-info text, a required age that
 * validation limits to 0 through 150, and control items that start as an empty array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

public class AgeVerificationRequest : SurveillanceRequestDetails
{
    [Required]
    public string Message { get; set; }

    /// <summary>
    /// Starts true, so a sender that leaves it out allows external approval.
    /// </summary>
    public bool CanBeApprovedExternally { get; set; } = true;

    [Required]
    public string AgeVerificationPerformedInfo { get; set; }

    [Required]
    [Range(0, 150)]
    public int RequiredAge { get; set; }

    public IEnumerable<ReceiptApi.ReceiptItem> ControlItems { get; set; } = Array.Empty<ReceiptApi.ReceiptItem>();

    public bool IsAlcoholVerification { get; set; }
}

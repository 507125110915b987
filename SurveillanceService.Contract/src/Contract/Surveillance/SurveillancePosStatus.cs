/*
 * POS status message whose SignalR target is its class name; it adds a required cart id and
 * optional sale information, receipt, flight data and sealing flag to the header and POS unit
 * inherited from the base message.
 */
using System;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.POS;
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.Surveillance;

public class SurveillancePosStatus : SurveillanceMessage
{
    public const string SignalRTarget = nameof(SurveillancePosStatus);

    [Required]
    public string CartID { get; set; }

    public SurveillanceSaleInformation? SurveillanceSaleInformation { get; set; }

    /// <summary>
    /// Raw log of POS, which was used to generate the receipt.
    /// </summary>
    [Obsolete("Use PosReceipt instead")]
    public byte[]? PosLog { get; set; }

    public PosReceipt? Receipt { get; set; }

    public BoardingPassAndFlightInfo? BoardingPassAndFlightInfo { get; set; }

    public bool? IsSealingRequired { get; set; }

    public SurveillancePosStatus(SignalRMessageHeader header, PosUnit posUnit, string cartID)
    {
        Header = header;
        PosUnit = posUnit;
        CartID = cartID;
    }

    /// <summary>
    /// The parameterless form gives each required member a non-null starting value: a new header
    /// stamped now, a new POS unit and an empty cart id.
    /// </summary>
    public SurveillancePosStatus()
    {
        Header = new SignalRMessageHeader();
        PosUnit = new PosUnit();
        CartID = string.Empty;
    }

    /// <summary>
    /// Builds through the three-argument constructor and then sets the sale information and
    /// receipt, so the flight data and sealing flag stay null.
    /// </summary>
    public static SurveillancePosStatus BuildPosStatus(SignalRMessageHeader header, PosUnit posUnit, string cartID, SurveillanceSaleInformation surveillanceSaleInformation, PosReceipt posReceipt)
    {
        return new SurveillancePosStatus(header, posUnit, cartID)
        {
            SurveillanceSaleInformation = surveillanceSaleInformation,
            Receipt = posReceipt
        };
    }
}

using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.POS;
using SurveillanceService.Contract.Surveillance.SurveillanceDetails;

namespace SurveillanceService.Contract.Surveillance;

/// <summary>
/// Summary sent when a sale ends, letting staff decide on a control.
/// </summary>
public class SaleFinishedInfoRequest : SurveillanceRequestDetails
{
    /// <summary>
    /// Number of items being purchased.
    /// </summary>
    public int NumberOfItems { get; set; }

    /// <summary>
    /// Number of items deleted from basket.
    /// </summary>
    public int NumberOfItemsDeleted { get; set; }

    /// <summary>
    /// Decimal keeps money exact; read together with Currency.
    /// </summary>
    public decimal SaleTotal { get; set; }

    /// <summary>
    /// Null when the currency is not reported.
    /// </summary>
    public CurrencyCode? Currency { get; set; }

    /// <summary>
    /// Null when no member is linked to the sale.
    /// </summary>
    public string? MemberNumber { get; set; }

    /// <summary>
    /// Flag to show or hide the option to control the sale.
    /// </summary>
    public bool ShowControlOption { get; set; }

    /// <summary>
    /// Null when no receipt is sent with the summary.
    /// </summary>
    public PosReceipt? Receipt { get; set; }

    /// <summary>
    /// Null for sales without a boarding pass.
    /// </summary>
    public BoardingPassAndFlightInfo? BoardingPassAndFlightInfo { get; set; }
}

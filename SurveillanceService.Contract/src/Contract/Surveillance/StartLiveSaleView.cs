/*
 * SignalR message whose target constant equals the class name, carrying a header, the POS unit and
 * a required Start flag.
 */
using SurveillanceService.Contract.Common;
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.Surveillance;

public class StartLiveSaleView
{
    public const string SignalRTarget = nameof(StartLiveSaleView);

    [Required]
    public SignalRMessageHeader Header { get; set; }

    [Required]
    public PosUnit PosUnit { get; set; }

    [Required]
    public bool Start { get; set; }
}

/*
 * SignalR message whose target constant equals the class name, carrying a header and a required
 * store number.
 */
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.Surveillance;

public class StartSurveillance
{
    public const string SignalRTarget = nameof(StartSurveillance);

    [Required]
    public SignalRMessageHeader Header { get; set; }

    [Required]
    public int StoreNumber { get; set; }
}

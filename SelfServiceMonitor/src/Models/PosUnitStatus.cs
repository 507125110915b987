/*
 * Status of a POS unit, from active or awaiting control through to a finished, cancelled or
 * inactive sale.
 */
namespace SelfServiceMonitor.Models
{
    public enum PosUnitStatus
    {
        Active,
        AwaitingControl,
        ReceivingAssistance,
        InformationOnly,
        SaleFinished,
        SaleCancelled,
        SaleInactive
    }
}

/*
 * Enumerates the cashier operations that a user permission can be granted for.
 */
namespace SelfServiceMonitorBackend.Contracts.AuthorizationApi
{
    public enum CashierOperation
    {
        SelfServiceMonitor_SwitchEnvironment,
        PointOfSale
    }
}

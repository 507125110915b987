/*
 * Names the current sale and the two before it, newest first.
 */
namespace SelfServiceMonitorBackend.Contracts.SalesHistoryApi
{
    public enum SaleState
    {
        CurrentSale,
        PreviousSale,
        OneBeforePrevious
    }
}

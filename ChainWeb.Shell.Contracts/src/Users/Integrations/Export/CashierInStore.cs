/*
 * Pairs a cashier number with a store for the obsolete UserCashiers export list.
 */
namespace ChainWeb.Shell.Contracts.Users.Integrations.Export
{
    public class CashierInStore
    {
        public Store Store { get; set; }

        public string CashierNo { get; set; }
    }
}

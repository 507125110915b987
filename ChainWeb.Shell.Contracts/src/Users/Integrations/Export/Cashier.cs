/*
 * Exported cashier data: the cashier number, with the password and card ID as hash strings.
 */
namespace ChainWeb.Shell.Contracts.Users.Integrations.Export
{
    public class Cashier
    {

        public string CashierNo { get; set; }

        public string CashierPasswordHash { get; set; }

        public string CardIdHash { get; set; }
    }
}

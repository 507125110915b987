/*
 * Import-side cashier with only the cashier number, without the hashes the export form has.
 */
namespace ChainWeb.Shell.Contracts.Users.Integrations.Import
{
    public class Cashier
    {
        public string CashierNo { get; set; }
    }
}

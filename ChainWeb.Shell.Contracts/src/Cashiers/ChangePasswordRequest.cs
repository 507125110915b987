/*
 * Carries a cashier's old and new password as plain strings.
 */
namespace ChainWeb.Shell.Contracts.Cashiers
{
    public class ChangePasswordRequest
    {
        public string OldCashierPassword { get; set; }

        public string NewCashierPassword { get; set; }
    }
}

/*
 * A role code paired with the store access it is bound to.
 */
namespace ChainWeb.Shell.Contracts.Users.Integrations
{
    public class ScopedRole
    {
        public StoreAccess StoreAccess { get; set; }

        public string Code { get; set; }
    }
}

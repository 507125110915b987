/*
 * A permission code paired with the store access it is bound to.
 */
namespace ChainWeb.Shell.Contracts.Users
{
    public class ScopedPermission
    {
        public string Permission { get; set; }

        public StoreAccess StoreAccess { get; set; }
    }
}

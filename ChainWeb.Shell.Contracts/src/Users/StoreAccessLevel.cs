/*
 * Zero is AllStores, so an unset Level reads as all stores.
 */
namespace ChainWeb.Shell.Contracts.Users
{
    public enum StoreAccessLevel
    {
        AllStores = 0,
        SelectedStores = 1
    }
}

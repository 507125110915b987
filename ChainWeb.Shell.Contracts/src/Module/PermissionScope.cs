namespace ChainWeb.Shell.Contracts.Module
{
    /// <summary>
    /// Tells which list of UserPermissions a permission is granted in.
    /// </summary>
    public enum PermissionScope
    {
        /// <summary>
        /// Corresponds to User.UserPermissions.Permissions
        /// </summary>
        Common = 1,

        /// <summary>
        /// Corresponds to User.UserPermissions.ScopedPermissions
        /// </summary>
        Store = 2
    }
}

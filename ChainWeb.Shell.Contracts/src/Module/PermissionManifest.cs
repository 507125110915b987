using ChainWeb.Shell.Contracts.Common;

namespace ChainWeb.Shell.Contracts.Module
{
    /// <summary>
    /// A serializable object that defines a permission. This is used for
    /// calling the shell in sync.
    /// </summary>
    public class PermissionManifest
    {
        /// <summary>
        /// Permission belongs to the group named by PermissionGroupCode.
        /// </summary>
        public string Code { get; set; }

        public string PermissionGroupCode { get; set; }

        public ResourceStrings DisplayName { get; set; } = new ResourceStrings();

        /// <summary>
        /// Another permission that must be held before this one applies.
        /// </summary>
        public string RequiredPermissionCode { get; set; }

        /// <summary>
        /// Null when no scope is given; values start at one, so zero is not a defined scope.
        /// </summary>
        public PermissionScope? PermissionScope { get; set; }
    }
}

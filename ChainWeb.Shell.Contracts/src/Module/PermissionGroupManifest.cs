using ChainWeb.Shell.Contracts.Common;

namespace ChainWeb.Shell.Contracts.Module
{
    /// <summary>
    /// A serializable object that defines permission group. This is used for
    /// calling the shell in sync.
    /// </summary>
    public class PermissionGroupManifest
    {
        /// <summary>
        /// Groups form a tree through ParentPermissionGroupCode.
        /// </summary>
        public string Code { get; set; }

        public string ParentPermissionGroupCode { get; set; }

        /// <summary>
        /// Starts empty rather than null so callers can add translations directly.
        /// </summary>
        public ResourceStrings DisplayName { get; set; } = new ResourceStrings();
    }
}

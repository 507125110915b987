using ChainWeb.Shell.Contracts.Common;

namespace ChainWeb.Shell.Contracts.Module
{
    /// <summary>
    /// Represents data for direct Menu Item located under a Submenu
    /// </summary>
    public class MenuItemManifest : MenuEntryManifestBase
    {
        /// <summary>
        /// Links the item to its submenu by the submenu's code.
        /// </summary>
        public string SubMenuCode { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// Optional link for creating a new item from this entry.
        /// </summary>
        public string NewItemUrl { get; set; }

        public ResourceStrings NewItemToolTip { get; set; }

        /// <summary>
        /// Item is hidden from users without this permission code.
        /// </summary>
        public string RequiredPermission { get; set; }
    }
}

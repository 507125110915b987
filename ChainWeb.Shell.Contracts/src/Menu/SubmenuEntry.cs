using System.Collections.Generic;

namespace ChainWeb.Shell.Contracts.Menu
{
    /// <summary>
    /// Represents data for direct Menu Item located under a Submenu
    /// </summary>
    public class SubmenuEntry : MenuEntry
    {
        /// <summary>
        /// Optional link for creating a new item from this entry.
        /// </summary>
        public string NewItemUrl { get; set; }

        public string NewItemTooltipId { get; set; }

        public string RequiredPermissionCode { get; set; }

        /// <summary>
        /// Tooltips keyed by language code for the new item link.
        /// </summary>
        public Dictionary<string, string> NewItemTooltips { get; set; } = new Dictionary<string, string>();
    }
}

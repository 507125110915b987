using ChainWeb.Shell.Contracts.Common;

namespace ChainWeb.Shell.Contracts.Module
{
    /// <summary>
    /// Represents data model of a Menu Entry. This concrete base class is
    /// inheritted by all the Menu Entries, which allows easier access to
    /// these class objects.
    /// </summary>
    public class MenuEntryManifestBase
    {
        /// <summary>
        /// Code that submenus and items refer to when linking to this entry.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Sort position among sibling entries.
        /// </summary>
        public int Order { get; set; }

        public ResourceStrings DisplayName { get; set; }

        public ResourceStrings ToolTip { get; set; }

        public string IconUrl { get; set; }
    }
}

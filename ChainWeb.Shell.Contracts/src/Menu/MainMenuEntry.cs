using System.Collections.Generic;

namespace ChainWeb.Shell.Contracts.Menu
{
    /// <summary>
    /// Represents all the Menu Entries in the left-most side of the menu
    /// representation. Each MainMenuEntry may house multiple SubmenuEntries.
    /// </summary>
    public class MainMenuEntry : MenuEntry
    {
        /// <summary>
        /// The URL of the icon to be visualized. Note that this property is not
        /// available to <see cref="SubmenuEntry"/>
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Groups of submenu entries shown under this main entry.
        /// </summary>
        public List<SubmenuItem> SubmenuItems { get; set; }
    }
}

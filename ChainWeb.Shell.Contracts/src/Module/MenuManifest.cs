using System.Collections.Generic;

namespace ChainWeb.Shell.Contracts.Module
{
    /// <summary>
    /// A serializable object that defines the entire manifest of a Menu of the
    /// ChainWeb Shell Application.
    /// </summary>
    public class MenuManifest
    {
        /// <summary>
        /// The three flat lists are joined by codes into one tree.
        /// </summary>
        public List<MainMenuManifest> MainMenuEntries { get; set; }

        public List<SubMenuManifest> SubMenuEntries { get; set; }

        public List<MenuItemManifest> MenuItems { get; set; }
    }
}

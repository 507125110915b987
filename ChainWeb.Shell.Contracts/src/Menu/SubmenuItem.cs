using System.Collections.Generic;
using ChainWeb.Shell.Contracts.Module;

namespace ChainWeb.Shell.Contracts.Menu
{
    /// <summary>
    /// Represents data model of a Submenu Entry. This reflects the setup of the
    /// database.
    /// </summary>
    public class SubmenuItem
    {
        /// <summary>
        /// Labels keyed by language code for the submenu heading.
        /// </summary>
        public Dictionary<string, string> Labels { get; set; } = new Dictionary<string, string>();

        public string Id { get; set; }

        public List<SubmenuEntry> Entries { get; set; }
    }
}

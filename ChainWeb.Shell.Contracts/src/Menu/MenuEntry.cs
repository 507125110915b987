using System.Collections.Generic;

namespace ChainWeb.Shell.Contracts.Menu
{
    /// <summary>
    /// Represents data model of a Menu Entry. This concrete base class is
    /// inherited by all the Menu Entries, which allows easier access to these
    /// class objects.
    /// </summary>
    public class MenuEntry
    {
        /// <summary>
        /// Identifier of the entry within the rendered menu.
        /// </summary>
        public string Id { get; set; }

        public string Url { get; set; }

        public int Order { get; set; }

        /// <summary>
        /// Code of the module that contributed this entry.
        /// </summary>
        public string OwnedByModuleCode { get; set; }

        /// <summary>
        /// Labels keyed by language code; starts empty so lookups need no null check.
        /// </summary>
        public Dictionary<string, string> Labels { get; set; } = new Dictionary<string, string>();
    }
}

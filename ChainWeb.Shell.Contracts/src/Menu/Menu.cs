using ChainWeb.Shell.Contracts.Common;
using System.Collections.Generic;

namespace ChainWeb.Shell.Contracts.Menu
{
    /// <summary>
    /// A human-readable definition of a Menu in a given application layout. It
    /// is serializable as it is a Data Contract.
    /// </summary>
    public class Menu
    {
        /// <summary>
        /// Main entries of the menu as rendered.
        /// </summary>
        public List<MainMenuEntry> MainMenuEntries { get; set; }
        /// <summary>
        /// Text keyed by language code; starts empty, not null.
        /// </summary>
        public Dictionary<string, string> BackButtonText { get; set; } = new Dictionary<string, string>();
    }
}

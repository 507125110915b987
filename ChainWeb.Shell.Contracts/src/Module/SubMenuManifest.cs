namespace ChainWeb.Shell.Contracts.Module
{
    /// <summary>
    /// Represents data model of a Submenu Entry. This reflects the setup of the
    /// database.
    /// </summary>
    public class SubMenuManifest : MenuEntryManifestBase
    {
        /// <summary>
        /// Links the submenu to its main menu entry by code.
        /// </summary>
        public string MainMenuCode { get; set; }
    }
}

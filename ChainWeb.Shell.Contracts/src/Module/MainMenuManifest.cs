/*
 * Adds nothing to MenuEntryManifestBase; it types the MainMenuEntries of a MenuManifest.
 */
namespace ChainWeb.Shell.Contracts.Module
{
    public class MainMenuManifest : MenuEntryManifestBase
    {
    }
}

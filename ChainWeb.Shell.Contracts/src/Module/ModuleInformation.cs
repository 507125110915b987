/*
 * Identifies a module by code and localized display name, as carried on a UserNotification.
 */
using ChainWeb.Shell.Contracts.Common;

namespace ChainWeb.Shell.Contracts.Module
{
    public class ModuleInformation
    {
        public string ModuleCode { get; set; }

        public ResourceStrings DisplayName { get; set; }
    }
}

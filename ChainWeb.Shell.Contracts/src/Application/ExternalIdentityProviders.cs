namespace ChainWeb.Shell.Contracts.Application
{
    /// <summary>
    /// A container-object for external identity provider settings.
    /// </summary>
    public class ExternalIdentityProviders
    {
        /// <summary>
        /// The Settings Dto for Azure Active Directory login.
        /// </summary>
        public AzureActiveDirectoryIdentityProviderSettings AzureActiveDirectory { get; set; }
    }
}

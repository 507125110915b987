namespace ChainWeb.Shell.Contracts.Application
{
    /// <summary>
    /// The Settings Dto for Azure Active Directory login.
    /// </summary>
    public class AzureActiveDirectoryIdentityProviderSettings
    {
        /// <summary>
        /// The base address for the Active Directory Authority.
        /// </summary>
        public string Authority { get; set; }

        /// <summary>
        /// The client/application ID.
        /// </summary>
        public string ClientId { get; set; }
    }
}

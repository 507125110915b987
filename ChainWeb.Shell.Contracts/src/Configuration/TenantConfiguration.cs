/*
 * Per-tenant settings: the shell hostname and whether on-premises login is supported.
 */
namespace ChainWeb.Shell.Contracts.Configuration
{
    public class TenantConfiguration
    {
        public string ShellHostname { get; set; }

        public bool OnPremLoginSupported { get; set; }
    }
}

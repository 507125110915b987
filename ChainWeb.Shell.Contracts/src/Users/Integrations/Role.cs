/*
 * Refers to a role by its code alone.
 */
namespace ChainWeb.Shell.Contracts.Users.Integrations
{
    public class Role
    {
        public string Code { get; set; }
    }
}

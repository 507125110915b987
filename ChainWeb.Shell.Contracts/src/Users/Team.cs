/*
 * Refers to a team by a reference string alone.
 */
namespace ChainWeb.Shell.Contracts.Users
{
    public class Team
    {
        public string Reference { get; set; }
    }
}

/*
 * Refers to a profile by a reference string alone.
 */
namespace ChainWeb.Shell.Contracts.Users
{
    public class Profile
    {
        public string Reference { get; set; }
    }
}

/*
 * Holds only the region and language fields of a UserProfile.
 */
namespace ChainWeb.Shell.Contracts.Users
{
    public class UserProfileUpdate
    {
        public string Region { get; set; }

        public string Language { get; set; }
    }
}

/*
 * A user's profile: username, region, language, given and family names, and the permissions
 * attached to that user.
 */
namespace ChainWeb.Shell.Contracts.Users
{
    public class UserProfile
    {
        public string Username { get; set; }

        public string Region { get; set; }

        public string Language { get; set; }

        public string GivenName { get; set; }

        public string FamilyName { get; set; }

        public UserPermissions UserPermissions { get; set; }
    }
}

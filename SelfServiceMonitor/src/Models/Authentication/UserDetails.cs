/*
 * Holds a user's names; Initials puts a space in for a missing name, so "Ada" plus null gives "A
 * ".
 */
namespace SelfServiceMonitor.Models.Authentication
{
    public class UserDetails
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Username { get; set; }
        public string Initials => $"{(FirstName?.Length > 0 ? FirstName[0] : ' ')}{(LastName?.Length > 0 ? LastName[0] : ' ')}".ToUpper();
    }
}

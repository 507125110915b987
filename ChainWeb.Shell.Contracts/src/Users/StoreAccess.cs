/*
 * Describes store access; Level starts as AllStores, the zero value, and the store, profile and
 * team lists start null.
 */
using System.Collections.Generic;

namespace ChainWeb.Shell.Contracts.Users
{
    public class StoreAccess
    {
        public StoreAccessLevel Level { get; set; }

        public List<Store> Stores { get; set; }

        public List<Profile> Profiles { get; set; }

        public List<Team> Teams { get; set; }
    }
}

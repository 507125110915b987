/*
 * Pairs one cashier operation with an access level and a list of store numbers.
 */
using System.Collections.Generic;

namespace SelfServiceMonitorBackend.Contracts.AuthorizationApi
{
    public class UserPermission
    {
        public CashierOperation CashierOperation { get; set; }
        public AccessLevel AccessLevel { get; set; }

        public IEnumerable<int> StoreNumbers { get; set; }
    }
}

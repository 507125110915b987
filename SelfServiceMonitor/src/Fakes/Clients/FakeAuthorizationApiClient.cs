/*
 * Fake IAuthorizationApiClient that answers without any network call. It grants access to ten
 * generated stores and a single point-of-sale permission, with language "en-US" and no region.
 */
using SelfServiceMonitorBackend.Client.AuthorizationApi;
using SelfServiceMonitorBackend.Contracts.AuthorizationApi;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Fakes.Clients
{
    public class FakeAuthorizationApiClient : IAuthorizationApiClient
    {
        public async Task<UserAccess> GetUserAccess()
        {
            var fakeStores = new List<StoreInfo>();
            // Indexes 0 through 9 are passed to FakeStores.GetStore, so the result holds ten
            // stores.
            for (int i = 0; i < 10; i++)
            {
                fakeStores.Add(FakeStores.GetStore(i));
            }

            var fakePermissions = new List<UserPermission>
            {
                new UserPermission
                {
                    CashierOperation = CashierOperation.PointOfSale,
                }
            };

            // Task.FromResult returns an already completed task, so the await continues at once.
            return await Task.FromResult(new UserAccess
            {
                AccessibleStores = fakeStores,
                UserPermissions = fakePermissions,
                Language = "en-US",
                Region = null
            });
        }
    }
}

/*
 * Hands out fake store records, creating one the first time a store number is requested and
 * caching it, so later requests for that number return the same instance.
 */
using System.Collections.Generic;
using SelfServiceMonitorBackend.Contracts.StoreApi;

namespace SelfServiceMonitor.Fakes
{
    public static class FakeStores
    {
        private static System.Random rng = new System.Random();
        private static readonly string[] _names =
        {
            @"Alpha",
            @"Beta",
            @"Gamma",
            @"Delta",
            @"Epsilon",
            @"Zeta",
            @"Eta",
            @"Theta",
            @"Iota",
            @"Kappa",
            @"Lambda",
            @"Mu",
            @"Nu",
            @"Xi",
            @"Omicron",
            @"Pi",
            @"Rho",
            @"Sigma",
            @"Tau",
            @"Upsilon",
            @"Phi",
            @"Chi",
            @"Psi",
            @"Omega",
        };

        /// <summary>
        /// Public cache keyed by store number; GetStore fills it as numbers are requested.
        /// </summary>
        public static Dictionary<int, StoreInfo> _storeInfos = new Dictionary<int, StoreInfo>();

        public static StoreInfo GetStore(int storeNumber)
        {
            if (!_storeInfos.ContainsKey(storeNumber))
            {
                _storeInfos[storeNumber] = GenerateStoreInfo(storeNumber);
            }

            return _storeInfos[storeNumber];
        }

        private static StoreInfo GenerateStoreInfo(int storeNumber)
        {
            // The name is drawn at random from the 24 Greek letter names and used for both Name
            // and ExternalName, so different stores can share a name.
            var name = _names[rng.Next(_names.Length)];

            // Every number field mirrors storeNumber. IsActive is true when Next(10) returns 0,
            // which happens for about one store in ten.
            return new StoreInfo
            {
                Id = storeNumber,
                IsActive = rng.Next(10) == 0,
                IsWebShop = rng.Next(1) == 0,
                StoreNo = storeNumber,
                ExternalNumber = storeNumber.ToString(),
                LocalStoreNo = storeNumber,
                Name = name,
                ExternalName = name,
            };
        }
    }
}

/*
 * Declares a cache keyed first by a domain value and then by a string, with a lifetime in seconds
 * for each entry. TDomain is contravariant (in) because it appears only as input.
 */
using System.Collections.Generic;

namespace TALMEVIO.AppBlocks.Cache
{
    /// <summary>
    /// A cache with support for domains.
    /// </summary>
    /// <typeparam name="TDomain"></typeparam>
    /// <typeparam name="TObject"></typeparam>
    public interface ILRSCache<in TDomain, TObject>
    {
        TObject GetFromCache(TDomain domain, string input);
        void AddToCache(TDomain domain, string input, TObject theObject, int secondsToExpire);
        void AddToCache(TDomain domain, string input, TObject theObject, int secondsToExpire, bool overwriteExisting);
        List<string> GetAllKeysFromCacheByDomain(TDomain domain);
        void RemoveFromCache(TDomain domain, string input);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.AppBlocks.Cache
{

    /// <summary>
    /// A threadsafe cache with support for domains.
    /// </summary>
    /// <typeparam name="TDomain"></typeparam>
    /// <typeparam name="TObject"></typeparam>
    public class TALMEVIOCache<TDomain, TObject> : ILRSCache<TDomain, TObject> where TDomain : struct where TObject : class
    {

        /// <summary>
        /// Guards _internalList and every domain dictionary. Monitor locks are re-entrant, and
        /// AddToCache relies on that when it calls GetFromCache and CreateDomain while holding this
        /// lock.
        /// </summary>
        private object _syncRoot = new object();

        /// <summary>
        /// A dictionary containing objects with string keys. Key: Domain -> Token
        /// </summary>
        private readonly Dictionary<TDomain, Dictionary<string, CacheObject<TObject>>> _internalList =
            new Dictionary<TDomain, Dictionary<string, CacheObject<TObject>>>();
        /// <summary>
        /// While true, CleanCache returns at once, so expired entries stay readable. The flag is
        /// read outside the lock.
        /// </summary>
        private bool _deleteLocked;

        /// <summary>
        /// Temporarily lock deletion.
        /// </summary>
        public void LockDelete()
        {
            _deleteLocked = true;
        }

        /// <summary>
        /// Unlock deletion and trigger a cleanup.
        /// </summary>
        public void UnlockDelete()
        {
            _deleteLocked = false;
            // Entries that expired while deletion was locked are dropped here.
            CleanCache();
        }

        /// <summary>
        /// Get an object from cache related to domain and key.
        /// </summary>
        /// <param name="domain">Domain that the object belongs to.</param>
        /// <param name="input">A unique token for that domain.</param>
        /// <returns>Cached object.</returns>
        public TObject GetFromCache(TDomain domain, string input)
        {
            // The purge runs before the lookup, so a read never returns an expired entry unless
            // deletion is locked.
            CleanCache();
            // Reading an unknown domain creates it, empty, as a side effect.
            Dictionary<string, CacheObject<TObject>> dict = CreateDomain(domain);
            lock (_syncRoot)
            {
                // A missing key yields null, since TObject is a class.
                return dict.Where(x => x.Key.Equals(input)).Select(x => x.Value.TheObject).FirstOrDefault();
            }
        }

        /// <summary>
        /// Add object to the cache.
        /// </summary>
        /// <param name="domain">: The domain of the object.</param>
        /// <param name="input">: A unique token for the object.</param>
        /// <param name="theObject">: The object to cache.</param>
        /// <param name="secondsToExpire">: Seconds before this object should expire in the cache.</param>
        public void AddToCache(TDomain domain, string input, TObject theObject, int secondsToExpire)
        {
            AddToCache(domain, input, theObject, secondsToExpire, false);
        }

        /// <summary>
        /// Add a object to the cache.Allows overwriting if an object already exists.
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="input"></param>
        /// <param name="theObject"></param>
        /// <param name="secondsToExpire"></param>
        /// <param name="overwriteExisting"></param>
        public void AddToCache(TDomain domain, string input, TObject theObject, int secondsToExpire, bool overwriteExisting)
        {
            lock (_syncRoot)
            {
                TObject cachedObject = GetFromCache(domain, input);
                // Without overwrite, a live entry is kept and its expiry is not extended.
                if (cachedObject != null && overwriteExisting)
                {
                    CreateDomain(domain).Remove(input);
                }
                if (cachedObject == null || overwriteExisting)
                {
                    // Expiry is absolute local time; zero or negative seconds means removal at the
                    // next purge.
                    CreateDomain(domain).Add(input,
                            new CacheObject<TObject>(DateTime.Now.AddSeconds(secondsToExpire), theObject));
                }
            }
        }

        /// <summary>
        /// Get all the cache keys from a specific domain.
        /// </summary>
        /// <param name="domain">Domain to retrive all the items from.</param>
        /// <returns>A list of all the tokens.</returns>
        public List<string> GetAllKeysFromCacheByDomain(TDomain domain)
        {
            CleanCache();
            Dictionary<string, CacheObject<TObject>> dict = CreateDomain(domain);
            lock (_syncRoot)
            {
                return dict.Select(x => x.Key).ToList();
            }
        }


        /// <summary>
        /// Remove an object from the cache.
        /// </summary>
        /// <param name="domain">Domain related to the object instance.</param>
        /// <param name="input">A unique token related to the object instance.</param>
        public void RemoveFromCache(TDomain domain, string input)
        {
            lock (_syncRoot)
            {
                // Uses GetDomain rather than CreateDomain, so removing from an unknown domain adds
                // nothing.
                Dictionary<string, CacheObject<TObject>> domainRoot = GetDomain(domain);
                if (domainRoot == null)
                {
                    return;
                }
                domainRoot.Remove(input);
            }
        }

        /// <summary>
        /// Create a cache domain if absent.
        /// </summary>
        /// <param name="domain">Domain to be created.</param>
        /// <returns>A domain.</returns>
        private Dictionary<string, CacheObject<TObject>> CreateDomain(TDomain domain)
        {
            lock (_syncRoot)
            {
                // Runs under the lock, so two threads cannot both add the same domain.
                Dictionary<string, CacheObject<TObject>> list = GetDomain(domain);
                if (list != null)
                {
                    return list;
                }

                list = new Dictionary<string, CacheObject<TObject>>();
                _internalList.Add(domain, list);
                return list;
            }
        }

        /// <summary>
        /// Get a domain.
        /// </summary>
        /// <param name="domain">The domain to get</param>
        /// <returns>The search result or null.</returns>
        private Dictionary<string, CacheObject<TObject>> GetDomain(TDomain domain)
        {
            // Linear scan that compares keys with Equals instead of a hash lookup.
            IEnumerable<KeyValuePair<TDomain, Dictionary<string, CacheObject<TObject>>>> list = _internalList.Where(d => d.Key.Equals(domain));
            if (list.Any())
            {
                return list.FirstOrDefault().Value;
            }
            return null;
        }

        /// <summary>
        /// Remove expired objects.
        /// </summary>
        private void CleanCache()
        {
            if (_deleteLocked)
            {
                return;
            }
            lock (_syncRoot)
            {
                //Iterate all the lists.
                //Iterate each domain looking for expired objects.
                //Remove any expired objects.
                foreach (KeyValuePair<TDomain, Dictionary<string, CacheObject<TObject>>> dictPair in _internalList)
                {
                    // Keys are copied with ToList first, because removing from a Dictionary while
                    // enumerating it throws.
                    foreach (string cleanToken in dictPair.Value.Where(entry => entry.Value.ExpireTime < DateTime.Now).Select(entry => entry.Key).ToList())
                    {
                        dictPair.Value.Remove(cleanToken);
                    }
                }
            }
        }

        /// <summary>
        /// Internal class wrapping the cached object with an expiration time.
        /// </summary>
        /// <typeparam name="TCacheObject"></typeparam>
        private class CacheObject<TCacheObject>
        {
            /// <summary>
            /// Set once at construction, so expiry can only change by replacing the entry.
            /// </summary>
            public readonly DateTime ExpireTime;
            public readonly TCacheObject TheObject;

            public CacheObject(DateTime expireTime, TCacheObject theObject)
            {
                ExpireTime = expireTime;
                TheObject = theObject;
            }

        }




    }
}

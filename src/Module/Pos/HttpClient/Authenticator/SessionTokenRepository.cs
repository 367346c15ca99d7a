/*
 * Keeps one session token per API name in a MemoryCache, where an entry goes away only when its
 * absolute expiry passes or Clear removes it.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.Caching;

namespace Module.Pos.HttpClient.Authenticator
{
    internal class SessionTokenRepository : ISessionTokenRepository
    {
        private readonly MemoryCache cache = new MemoryCache("HttpAuthenticator");

        public bool TryGet(string apiName, out string sessionToken)
        {
            var result = this.cache.GetCacheItem(apiName);
            sessionToken = result?.Value.ToString();

            return sessionToken != null;
        }

        public void Add(string token, string apiName, TimeSpan relativeExpirationTime)
        {
            // MemoryCache.Add keeps an existing entry for the key, so the old token must be gone
            // before a new one is stored.
            this.cache.Add(apiName, token, new CacheItemPolicy { Priority = CacheItemPriority.NotRemovable, AbsoluteExpiration = DateTimeOffset.Now.Add(relativeExpirationTime) });
        }

        public void Clear(string apiName)
        {
            this.cache.Remove(apiName);
        }
    }
}

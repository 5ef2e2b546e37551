/*
 * Implements ICenterCacheService over MemoryCache.Default. Entries are therefore shared by every
 * instance in the process and are lost when the process restarts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Server.Services
{
    /// <summary>
    /// The cache, held in this process.
    /// </summary>
    public class CenterCacheService : ICenterCacheService
    {
        private readonly MemoryCache cache = MemoryCache.Default;

        public bool Contains(string key)
        {
            return cache.Contains(key);
        }

        public T GetObject<T>(string key)
        {
            var value = cache.Get(key);
            // A missing entry and an entry of another type both give default(T).
            return value is T typed ? typed : default(T);
        }

        public void SetObject(string key, object value, DateTime? expires)
        {
            // A null expiry means no absolute expiration, though MemoryCache may still evict the
            // entry under memory pressure.
            cache.Set(key, value, expires.HasValue ? new DateTimeOffset(expires.Value) : ObjectCache.InfiniteAbsoluteExpiration);
        }

        public void Remove(string key)
        {
            cache.Remove(key);
        }

        public void LPush(string key, object value)
        {
            // Serializes concurrent LPush calls so that two pushes cannot both read the old list
            // and lose one of the values.
            lock (cache)
            {
                var list = cache.Get(key) as List<object> ?? new List<object>();
                // The newest value goes to index 0, like Redis LPUSH; the list never expires.
                list.Insert(0, value);
                cache.Set(key, list, ObjectCache.InfiniteAbsoluteExpiration);
            }
        }
    }
}

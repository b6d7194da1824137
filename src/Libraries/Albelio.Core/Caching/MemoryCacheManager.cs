/*
 * Implements the cache contract over the process-wide default memory cache, so every instance
 * shares the same entries.
 */
using System;
using System.Linq;
using System.Runtime.Caching;
using System.Text.RegularExpressions;

namespace Albelio.Core.Caching
{
    /// <summary>
    /// Cache manager over the process memory cache (cache time in minutes)
    /// </summary>
    public class MemoryCacheManager : ICacheManager
    {
        protected ObjectCache Cache => MemoryCache.Default;

        public virtual T Get<T>(string key)
        {
            // A missing key reads back as null before the cast.
            return (T)Cache[key];
        }

        public virtual void Set(string key, object data, int cacheTime)
        {
            // Null is never stored, so IsSet stays false and CacheExtensions.Get runs its loader
            // again on the next call.
            if (data == null)
                return;
            // Add keeps any existing entry under the key, so this never replaces a cached value.
            Cache.Add(new CacheItem(key, data), new CacheItemPolicy { AbsoluteExpiration = DateTime.Now + TimeSpan.FromMinutes(cacheTime) });
        }

        public virtual bool IsSet(string key)
        {
            return Cache.Contains(key);
        }

        public virtual void Remove(string key)
        {
            Cache.Remove(key);
        }

        public virtual void RemoveByPattern(string pattern)
        {
            var regex = new Regex(pattern, RegexOptions.Singleline | RegexOptions.Compiled | RegexOptions.IgnoreCase);
            // ToList takes the matching keys first, so removing entries never changes the cache
            // while it is being enumerated.
            foreach (var key in Cache.Select(item => item.Key).Where(key => regex.IsMatch(key)).ToList())
                Remove(key);
        }

        public virtual void Clear()
        {
            foreach (var item in Cache.ToList())
                Remove(item.Key);
        }
    }
}

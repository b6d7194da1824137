using System;

namespace Albelio.Core.Caching
{
    /// <summary>
    /// Extensions of the cache manager
    /// </summary>
    public static class CacheExtensions
    {
        /// <summary>
        /// Gets a cached item, or loads and caches it (60 minutes)
        /// </summary>
        public static T Get<T>(this ICacheManager cacheManager, string key, Func<T> acquire)
        {
            return Get(cacheManager, key, 60, acquire);
        }

        public static T Get<T>(this ICacheManager cacheManager, string key, int cacheTime, Func<T> acquire)
        {
            if (cacheManager.IsSet(key))
                return cacheManager.Get<T>(key);

            var result = acquire();
            if (cacheTime > 0)
                cacheManager.Set(key, result, cacheTime);
            return result;
        }
    }
}

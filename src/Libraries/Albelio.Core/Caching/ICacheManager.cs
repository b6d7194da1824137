/*
 * Contract for a key-value cache with per-entry lifetimes, pattern-based removal and full
 * clearing.
 */
using System;

namespace Albelio.Core.Caching
{
    /// <summary>
    /// Cache manager
    /// </summary>
    public interface ICacheManager
    {
        T Get<T>(string key);

        void Set(string key, object data, int cacheTime);

        bool IsSet(string key);

        void Remove(string key);

        void RemoveByPattern(string pattern);

        void Clear();
    }
}

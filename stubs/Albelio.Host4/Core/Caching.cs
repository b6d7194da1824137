// Stand-in for the later platform version: its cache types that the plug-ins call.
namespace Albelio.Core.Caching
{
    /// <summary>
    /// A cache key pattern ("{0}" placeholders) and how long its entries are kept
    /// </summary>
    public partial class CacheKey
    {
        public CacheKey(string key, params string[] prefixes)
        {
            Key = key;
            Prefixes = prefixes.ToList();
        }

        public string Key { get; protected set; }

        public List<string> Prefixes { get; protected set; }

        /// <summary>
        /// Minutes
        /// </summary>
        public int CacheTime { get; set; } = 60;
    }

    public interface IStaticCacheManager
    {
        /// <summary>
        /// The key with its placeholders filled
        /// </summary>
        CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] cacheKeyParameters);

        /// <summary>
        /// The cached value, or the acquired one, kept for the key's cache time
        /// </summary>
        Task<T> GetAsync<T>(CacheKey key, Func<Task<T>> acquire);

        Task RemoveByPrefixAsync(string prefix, params object[] prefixParameters);
    }
}

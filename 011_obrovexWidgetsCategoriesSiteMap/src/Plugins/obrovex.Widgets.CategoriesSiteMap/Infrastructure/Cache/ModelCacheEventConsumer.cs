/*
 * Listens for category insert, update and delete events. For each event it removes every cache
 * entry matching the site map navigation prefix from the cache manager registered under the static
 * name. Product-count and child-id entries use other prefixes, so this pattern does not match
 * them.
 */
using Albelio.Core.Caching;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Events;
using Albelio.Core.Infrastructure;
using Albelio.Services.Events;

namespace obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Infrastructure.Cache
{
    public class ModelCacheEventConsumer : IConsumer<EntityInserted<Category>>, IConsumer<EntityUpdated<Category>>, IConsumer<EntityDeleted<Category>>
    {
        /// <summary>
        /// The format follows the key built in the public controller: language id, joined role ids,
        /// then store id.
        /// </summary>
        public const string CATEGORIES_SITEMAP_NAVIGATION_MODEL_KEY = "Albelio.pres.categories.sitemap.navigation-{0}-{1}-{2}";

        public const string CATEGORIES_SITEMAP_NAVIGATION_PATTERN_KEY = "Albelio.pres.categories.sitemap.navigation";

        private readonly ICacheManager _cacheManager;

        public ModelCacheEventConsumer()
        {
            _cacheManager = EngineContext.Current.ContainerManager.Resolve<ICacheManager>("albelio_cache_static");
        }

        public void HandleEvent(EntityInserted<Category> eventMessage)
        {
            _cacheManager.RemoveByPattern(CATEGORIES_SITEMAP_NAVIGATION_PATTERN_KEY);
        }
        
        public void HandleEvent(EntityUpdated<Category> eventMessage)
        {
            _cacheManager.RemoveByPattern(CATEGORIES_SITEMAP_NAVIGATION_PATTERN_KEY);
        }
        
        public void HandleEvent(EntityDeleted<Category> eventMessage)
        {
            _cacheManager.RemoveByPattern(CATEGORIES_SITEMAP_NAVIGATION_PATTERN_KEY);
        }
    }
}

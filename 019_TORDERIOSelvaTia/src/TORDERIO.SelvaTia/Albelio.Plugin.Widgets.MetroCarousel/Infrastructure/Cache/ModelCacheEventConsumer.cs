using Albelio.Core.Caching;
using Albelio.Core.Domain.Configuration;
using Albelio.Core.Events;
using Albelio.Core.Infrastructure;
using Albelio.Services.Events;

namespace Albelio.Plugin.Widgets.MetroCarousel.Infrastructure.Cache
{
    /// <summary>
    /// Model cache event consumer (used for caching of presentation layer models)
    /// </summary>
    public class ModelCacheEventConsumer :
        //settings
        IConsumer<EntityInserted<Setting>>,
        IConsumer<EntityUpdated<Setting>>,
        IConsumer<EntityDeleted<Setting>>
    {
        /// <summary>
        /// Key for picture URLs by picture ID
        /// </summary>
        /// <remarks>
        /// {0} : picture ID
        /// </remarks>
        public const string PICTURE_URL_MODEL_KEY = "Albelio.plugins.widgets.MetroCarousel.pictureurl-{0}";
        /// <summary>
        /// Key pattern to clear cache
        /// </summary>
        public const string PICTURE_URL_PATTERN_KEY = "Albelio.plugins.widgets.MetroCarousel";

        /// <summary>
        /// Cache manager
        /// </summary>
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Creates the Model Cache Event Consumer
        /// </summary>
        public ModelCacheEventConsumer()
        {
            this._cacheManager = EngineContext.Current.ContainerManager.Resolve<ICacheManager>("albelio_cache_static");
        }

        public void HandleEvent(EntityInserted<Setting> eventMessage)
        {
            _cacheManager.RemoveByPattern(PICTURE_URL_PATTERN_KEY);
        }
        public void HandleEvent(EntityUpdated<Setting> eventMessage)
        {
            _cacheManager.RemoveByPattern(PICTURE_URL_PATTERN_KEY);
        }
        public void HandleEvent(EntityDeleted<Setting> eventMessage)
        {
            _cacheManager.RemoveByPattern(PICTURE_URL_PATTERN_KEY);
        }
    }
}

using Albelio.Core.Caching;

namespace Albelio.Plugin.Widgets.CategoryPDF.Infrastructure.Cache
{
    /// <summary>
    /// Cache keys of the plug-in's models
    /// </summary>
    public class ModelCacheEventConsumer
    {
        /// <summary>
        /// Key for the URL of a picture of the settings ({0}: picture id, {1}: connection scheme)
        /// </summary>
        public static CacheKey PICTURE_URL_MODEL_KEY = new("Albelio.plugins.widgets.categorypdf.pictureurl-{0}-{1}");
    }
}

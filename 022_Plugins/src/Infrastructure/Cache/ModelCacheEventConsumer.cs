using Albelio.Core.Caching;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Infrastructure.Cache;

/// <summary>
/// The cache keys of the slider's models
/// </summary>
public partial class ModelCacheEventConsumer
{
    /// <summary>
    /// Prefix shared by every picture URL key, so all of them can be removed together by it.
    /// </summary>
    public const string PICTURE_URL_PATTERN_KEY = "Albelio.plugins.widgets.radialumeslider.pictureurl";

    /// <summary>
    /// Key for a slide's picture URL: {0} the picture id, {1} the connection scheme
    /// </summary>
    public static CacheKey PICTURE_URL_MODEL_KEY = new("Albelio.plugins.widgets.radialumeslider.pictureurl-{0}-{1}", PICTURE_URL_PATTERN_KEY);
}

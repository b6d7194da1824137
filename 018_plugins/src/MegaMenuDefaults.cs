namespace Albelio.Plugin.Widgets.MegaMenu;

/// <summary>
/// Represents plugin constants.
/// </summary>
public static class MegaMenuDefaults
{
    /// <summary>
    /// Gets the plugin system name.
    /// </summary>
    public const string SystemName = "Widgets.MegaMenu";

    /// <summary>
    /// Gets the route name for the plugin configuration page
    /// </summary>
    public const string ConfigurationRouteName = "Plugin.Widgets.MegaMenu.Configure";

    #region Caching

    #region Models

    /// <summary>
    /// Key for cached models
    /// </summary>
    /// <remarks>
    /// {0} : item ID
    /// {1} : language ID
    /// {2} : current store ID
    /// </remarks>
    public const string ModelCacheKey = "Albelio.plugin.widgets.megamenu.model-{0}-{1}-{2}";

    /// <summary>
    /// Gets a key pattern to clear cache
    /// </summary>
    public const string ModelCachePrefix = "Albelio.plugin.widgets.megamenu.model";

    #endregion

    #endregion
}

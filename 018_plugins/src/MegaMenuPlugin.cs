/*
 * Declares the MegaMenu plug-in as a widget that names one widget zone, taken from its settings
 * with a fallback, and renders MegaMenuViewComponent there. Its configuration link comes from the
 * MegaMenu configuration route. Installing saves default settings. Uninstalling removes the
 * settings, the plug-in's locale resources and its cached models, and only then runs the base
 * steps.
 */
using Albelio.Core.Caching;
using Albelio.Plugin.Widgets.MegaMenu.Components;
using Albelio.Plugin.Widgets.MegaMenu.Domain;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Plugins;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Widgets.MegaMenu;

/// <summary>
/// The MegaMenu widget: a category menu with manufacturers, topics and featured products, in the zone of its settings
/// </summary>
public class MegaMenuPlugin : BasePlugin, IWidgetPlugin
{
    private readonly IAlbelioUrlHelper _albelioUrlHelper;
    private readonly ILocalizationService _localizationService;
    private readonly ISettingService _settingService;
    private readonly IStaticCacheManager _staticCacheManager;
    private readonly MegaMenuSettings _settings;

    public MegaMenuPlugin(IAlbelioUrlHelper albelioUrlHelper,
        ILocalizationService localizationService,
        ISettingService settingService,
        IStaticCacheManager staticCacheManager,
        MegaMenuSettings settings)
    {
        _albelioUrlHelper = albelioUrlHelper;
        _localizationService = localizationService;
        _settingService = settingService;
        _staticCacheManager = staticCacheManager;
        _settings = settings;
    }

    public bool HideInWidgetList => false;

    public override string GetConfigurationPageUrl() => _albelioUrlHelper.RouteUrl(MegaMenuDefaults.ConfigurationRouteName);

    /// <summary>
    /// Always exactly one zone: a null, empty or blank WidgetZone such as "  " gives
    /// "header_after", and any other value is used as it is.
    /// </summary>
    public Task<IList<string>> GetWidgetZonesAsync() =>
        Task.FromResult<IList<string>>(new List<string> { string.IsNullOrWhiteSpace(_settings.WidgetZone) ? "header_after" : _settings.WidgetZone });

    public Type GetWidgetViewComponent(string widgetZone) => typeof(MegaMenuViewComponent);

    public override async Task InstallAsync()
    {
        // A new MegaMenuSettings holds its type's default values, so a fresh install starts from
        // them.
        await _settingService.SaveSettingAsync(new MegaMenuSettings());
        await base.InstallAsync();
    }

    public override async Task UninstallAsync()
    {
        await _settingService.DeleteSettingAsync<MegaMenuSettings>();
        await _localizationService.DeleteLocaleResourcesAsync("Plugins.Widgets.MegaMenu");
        // Removing by prefix drops every cached entry whose key starts with the model cache
        // prefix.
        await _staticCacheManager.RemoveByPrefixAsync(MegaMenuDefaults.ModelCachePrefix);
        await base.UninstallAsync();
    }
}

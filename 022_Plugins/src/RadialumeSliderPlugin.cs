/*
 * Registers the slider as a widget plugin: it gathers the zones to render in from stored setting
 * rows, picks one of three view components per zone, and saves or removes default settings and
 * texts on install and uninstall. Zone gathering reads raw rows from GetAllSettingsAsync, so a
 * zone selected or used by a collection in any store is registered.
 */
using System.Text.Json;
using Albelio.Core;
using Albelio.Plugin.Widgets.RadialumeSlider.Components;
using Albelio.Plugin.Widgets.RadialumeSlider.Models;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Plugins;
using Albelio.Web.Framework.Infrastructure;

namespace Albelio.Plugin.Widgets.RadialumeSlider;

public class RadialumeSliderPlugin : BasePlugin, IWidgetPlugin
{
    private readonly ILocalizationService _localizationService;
    private readonly ISettingService _settingService;
    private readonly IWebHelper _webHelper;

    public RadialumeSliderPlugin(
        ILocalizationService localizationService,
        ISettingService settingService,
        IWebHelper webHelper)
    {
        _localizationService = localizationService;
        _settingService = settingService;
        _webHelper = webHelper;
    }

    #region IWidgetPlugin

    /// <summary>
    /// The selected zones and the zones of the slider collection (of every store), the admin product block and the product page zones
    /// </summary>
    public async Task<IList<string>> GetWidgetZonesAsync()
    {
        var zones = new List<string>();

        // Setting rows are matched by name without regard to case, and rows with blank values are
        // skipped before any parsing.
        foreach (var row in await _settingService.GetAllSettingsAsync())
        {
            if (string.IsNullOrWhiteSpace(row.Value))
                continue;

            // The selection is a semicolon list: "a; b;;c" yields a, b and c once empty entries
            // are dropped and each entry is trimmed.
            if (row.Name.Equals("radialumeslidersettings.widgetzones", StringComparison.OrdinalIgnoreCase))
                zones.AddRange(row.Value.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(z => z.Trim()));

            if (row.Name.Equals("radialumeslidersettings.slidersjson", StringComparison.OrdinalIgnoreCase))
            {
                // A row whose JSON does not parse adds no zones but does not stop the remaining
                // rows from being read.
                try
                {
                    var sliders = JsonSerializer.Deserialize<List<SliderCollectionItem>>(row.Value) ?? new List<SliderCollectionItem>();
                    zones.AddRange(sliders.Where(s => !string.IsNullOrWhiteSpace(s.WidgetZone)).Select(s => s.WidgetZone.Trim()));
                }
                catch
                {
                    // ignore broken JSON rows
                }
            }
        }

        // The homepage-top zone is used only as a fallback when no row names any zone.
        if (!zones.Any())
            zones.Add(PublicWidgetZones.HomepageTop);

        // The admin product block and all product page zones are added regardless of settings.
        zones.Add(AdminWidgetZones.ProductDetailsBlock);
        zones.AddRange(_productPublicZones);

        // Zones differing only in case collapse to the first one seen.
        return zones.Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();
    }

    public override string GetConfigurationPageUrl()
    {
        return $"{_webHelper.GetStoreLocation()}Admin/WidgetsRadialumeSlider/Configure";
    }

    /// <summary>
    /// Gets a type of a view component for displaying widget
    /// </summary>
    public Type GetWidgetViewComponent(string widgetZone)
    {
        // Order matters: the admin block is tested first, then the product page zones; every other
        // zone, including the fallback and collection zones, gets the general slider component.
        if (string.Equals(widgetZone, AdminWidgetZones.ProductDetailsBlock, StringComparison.InvariantCultureIgnoreCase))
            return typeof(ProductSliderAdminViewComponent);

        if (_productPublicZones.Contains(widgetZone))
            return typeof(ProductSliderPublicViewComponent);

        return typeof(WidgetsRadialumeSliderViewComponent);
    }

    public bool HideInWidgetList => false;

    #endregion

    #region Install/Uninstall

    public override async Task InstallAsync()
    {
        // Defaults saved at install: full screen, height 900, slide duration 9000 and the
        // homepage-top zone.
        await _settingService.SaveSettingAsync(new RadialumeSliderSettings
        {
            FullScreen = true,
            SliderHeight = 900,
            SlideDuration = 9000,
            WidgetZones = PublicWidgetZones.HomepageTop
        });

        await base.InstallAsync();
    }

    public override async Task UninstallAsync()
    {
        // Settings and every locale resource under the plugin prefix are removed before the base
        // uninstall runs.
        await _settingService.DeleteSettingAsync<RadialumeSliderSettings>();

        await _localizationService.DeleteLocaleResourcesAsync("Plugins.Widgets.RadialumeSlider");

        await base.UninstallAsync();
    }

    #endregion

    private static readonly HashSet<string> _productPublicZones = new(StringComparer.InvariantCultureIgnoreCase)
    {
        PublicWidgetZones.ProductDetailsTop,
        PublicWidgetZones.ProductDetailsBottom,
        PublicWidgetZones.ProductDetailsAfterPictures,
        PublicWidgetZones.ProductDetailsBeforeCollateral,
        PublicWidgetZones.ProductDetailsEssentialTop,
        PublicWidgetZones.ProductDetailsEssentialBottom,
        PublicWidgetZones.ProductDetailsOverviewTop,
        PublicWidgetZones.ProductDetailsOverviewBottom,
    };
}

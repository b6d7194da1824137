/*
 * Registers a live search box as a widget with the host platform. It reports a single widget zone,
 * taken from settings or a default, and maps every zone to one view component. It also gives the
 * host the URL of its configuration page. InstallAsync saves default settings, turns the widget on
 * in the all-stores scope and in each store, and seeds the English text resources. UninstallAsync
 * undoes the same three steps before handing over to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Albelio.Core;
using Albelio.Core.Domain.Cms;
using Albelio.Plugin.Widgets.InstantSearch.Components;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Plugins;
using Albelio.Services.Localization;
using Albelio.Services.Stores;
using Albelio.Web.Framework.Infrastructure;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Widgets.InstantSearch;

/// <summary>
/// Plugin entry point that the host calls for widget discovery and for install and uninstall. Its
/// services and its settings snapshot come in through the constructor.
/// </summary>
public class InstantSearchPlugin : BasePlugin, IWidgetPlugin
{
    private readonly ILocalizationService _localizationService;
    private readonly IAlbelioUrlHelper _albelioUrlHelper;
    private readonly ISettingService _settingService;
    private readonly IStoreService _storeService;
    /// <summary>
    /// Settings bound when the plugin is constructed. Only GetWidgetZonesAsync reads them;
    /// InstallAsync writes a fresh InstantSearchSettings object instead of this one.
    /// </summary>
    private readonly InstantSearchSettings _settings;

    public InstantSearchPlugin(
        ILocalizationService localizationService,
        IAlbelioUrlHelper albelioUrlHelper,
        ISettingService settingService,
        IStoreService storeService,
        InstantSearchSettings settings)
    {
        _localizationService = localizationService;
        _albelioUrlHelper = albelioUrlHelper;
        _settingService = settingService;
        _storeService = storeService;
        _settings = settings;
    }

    /// <summary>
    /// False keeps the plugin visible in the admin list of widgets, where it can be switched on and
    /// off.
    /// </summary>
    public bool HideInWidgetList => false;

    /// <summary>
    /// The route name is a literal string. It has to match the name under which the configuration
    /// route is registered.
    /// </summary>
    public override string GetConfigurationPageUrl()
        => _albelioUrlHelper.RouteUrl("Plugin.Widgets.InstantSearch.Configure");

    public Task<IList<string>> GetWidgetZonesAsync()
    {
        // A null, empty or whitespace-only zone falls back to the default. For example, "  "
        // yields "header_middle", while "header_search_box" is used as is.
        var zone = string.IsNullOrWhiteSpace(_settings.WidgetZone) ? "header_middle" : _settings.WidgetZone;
        // The list always holds exactly one zone, so the widget renders in one place only.
        IList<string> zones = new List<string> { zone };
        return Task.FromResult(zones);
    }

    public Type GetWidgetViewComponent(string widgetZone)
    {
        // The zone name is only checked for null. Every non-null zone maps to the same view
        // component.
        ArgumentNullException.ThrowIfNull(widgetZone);
        return typeof(InstantSearchViewComponent);
    }

    public override async Task InstallAsync()
    {
        // Stores settings with TrialIssued set to false. Every other property keeps the value a
        // new InstantSearchSettings object starts with.
        await _settingService.SaveSettingAsync(new InstantSearchSettings
        {
            TrialIssued = false,
        });

        // Activate the widget in every store (store 0 = all stores).
        var stores = await _storeService.GetAllStoresAsync();
        // Scope 0 comes first, followed by each store id. Union drops duplicates, so stores 1 and
        // 2 give 0, 1, 2, and a store that already has id 0 is not visited twice.
        IEnumerable<int> storeIds = new[] { 0 }.Union(stores.Select(s => s.Id));

        foreach (var storeId in storeIds)
        {
            var widgetSettings = await _settingService.LoadSettingAsync<WidgetSettings>(storeId);
            // Skipping scopes that already list the widget stops a reinstall from adding a second
            // entry and avoids a needless save.
            if (widgetSettings.ActiveWidgetSystemNames.Contains("Widgets.InstantSearch"))
                continue;

            // The list belongs to the loaded settings object and is changed in place, so saving
            // widgetSettings below stores the new entry for that scope.
            var activeWidgets = widgetSettings.ActiveWidgetSystemNames;
            activeWidgets.Add("Widgets.InstantSearch");
            await _settingService.SaveSettingAsync(widgetSettings, storeId);
        }

        // Seeds the English labels, hints and storefront texts. ViewAll holds a {0} placeholder
        // that the caller must fill with the search query.
        await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
        {
            ["Plugins.Widgets.InstantSearch.License"] = "License",
            ["Plugins.Widgets.InstantSearch.License.Valid"] = "Valid",
            ["Plugins.Widgets.InstantSearch.License.Invalid"] = "Invalid",
            ["Plugins.Widgets.InstantSearch.Fields.PurchaseCode"] = "Purchase code",
            ["Plugins.Widgets.InstantSearch.Fields.PurchaseCode.Hint"] = "Enter the license key for this plugin.",
            ["Plugins.Widgets.InstantSearch.Fields.WidgetZone"] = "Widget zone",
            ["Plugins.Widgets.InstantSearch.Fields.WidgetZone.Hint"] = "The widget zone where the search box is rendered (e.g. header_search_box).",
            ["Plugins.Widgets.InstantSearch.Fields.MinQueryLength"] = "Min. query length",
            ["Plugins.Widgets.InstantSearch.Fields.MinQueryLength.Hint"] = "Minimum number of characters required before live results are shown.",
            ["Plugins.Widgets.InstantSearch.Fields.DebounceMs"] = "Debounce delay (ms)",
            ["Plugins.Widgets.InstantSearch.Fields.DebounceMs.Hint"] = "Milliseconds to wait after the user stops typing before firing the AJAX request.",
            ["Plugins.Widgets.InstantSearch.Fields.MaxProducts"] = "Max product results",
            ["Plugins.Widgets.InstantSearch.Fields.MaxProducts.Hint"] = "Maximum number of product suggestions shown in the dropdown.",
            ["Plugins.Widgets.InstantSearch.Fields.MaxCategories"] = "Max category results",
            ["Plugins.Widgets.InstantSearch.Fields.MaxCategories.Hint"] = "Maximum number of category suggestions shown in the dropdown.",
            ["Plugins.Widgets.InstantSearch.Fields.MaxManufacturers"] = "Max brand results",
            ["Plugins.Widgets.InstantSearch.Fields.MaxManufacturers.Hint"] = "Maximum number of brand/manufacturer suggestions shown in the dropdown.",
            ["Plugins.Widgets.InstantSearch.Fields.MaxTopics"] = "Max page results",
            ["Plugins.Widgets.InstantSearch.Fields.MaxTopics.Hint"] = "Maximum number of topic/page suggestions shown in the dropdown.",
            ["Plugins.Widgets.InstantSearch.Fields.SearchDescriptions"] = "Search in descriptions",
            ["Plugins.Widgets.InstantSearch.Fields.SearchDescriptions.Hint"] = "Also search inside product short and full descriptions.",
            ["Plugins.Widgets.InstantSearch.Fields.SearchProductTags"] = "Search product tags",
            ["Plugins.Widgets.InstantSearch.Fields.SearchProductTags.Hint"] = "Also match against product tags.",
            ["Plugins.Widgets.InstantSearch.Fields.SearchManufacturers"] = "Show brand results",
            ["Plugins.Widgets.InstantSearch.Fields.SearchManufacturers.Hint"] = "Include matching manufacturer/brand entries in the dropdown.",
            ["Plugins.Widgets.InstantSearch.Fields.SearchTopics"] = "Show page results",
            ["Plugins.Widgets.InstantSearch.Fields.SearchTopics.Hint"] = "Include matching topic/page entries in the dropdown.",
            ["Plugins.Widgets.InstantSearch.Fields.ShowCategoryScope"] = "Show category scope selector",
            ["Plugins.Widgets.InstantSearch.Fields.ShowCategoryScope.Hint"] = "Display a dropdown next to the search box that lets visitors narrow the search to a specific top-level category.",
            ["Plugins.Widgets.InstantSearch.Fields.ShowThumbnails"] = "Show thumbnails",
            ["Plugins.Widgets.InstantSearch.Fields.ShowThumbnails.Hint"] = "Show product thumbnail images in the results dropdown.",
            ["Plugins.Widgets.InstantSearch.Fields.ThumbnailSize"] = "Thumbnail size (px)",
            ["Plugins.Widgets.InstantSearch.Fields.ThumbnailSize.Hint"] = "Pixel size of product thumbnails in the dropdown.",
            ["Plugins.Widgets.InstantSearch.Fields.ShowPrice"] = "Show price",
            ["Plugins.Widgets.InstantSearch.Fields.ShowPrice.Hint"] = "Show the product price in the dropdown.",
            ["Plugins.Widgets.InstantSearch.Fields.Alignment"] = "Alignment",
            ["Plugins.Widgets.InstantSearch.Fields.Alignment.Hint"] = "Horizontal alignment of the search widget inside its widget zone.",
            ["Plugins.Widgets.InstantSearch.Alignment.Left"] = "Left",
            ["Plugins.Widgets.InstantSearch.Alignment.Center"] = "Center",
            ["Plugins.Widgets.InstantSearch.Alignment.Right"] = "Right",
            ["Plugins.Widgets.InstantSearch.Fields.MarginTop"] = "Margin top (px)",
            ["Plugins.Widgets.InstantSearch.Fields.MarginTop.Hint"] = "Top margin of the search widget in pixels.",
            ["Plugins.Widgets.InstantSearch.Fields.MarginRight"] = "Margin right (px)",
            ["Plugins.Widgets.InstantSearch.Fields.MarginRight.Hint"] = "Right margin of the search widget in pixels.",
            ["Plugins.Widgets.InstantSearch.Fields.MarginBottom"] = "Margin bottom (px)",
            ["Plugins.Widgets.InstantSearch.Fields.MarginBottom.Hint"] = "Bottom margin of the search widget in pixels.",
            ["Plugins.Widgets.InstantSearch.Fields.MarginLeft"] = "Margin left (px)",
            ["Plugins.Widgets.InstantSearch.Fields.MarginLeft.Hint"] = "Left margin of the search widget in pixels.",
            ["Plugins.Widgets.InstantSearch.Public.AllCategories"] = "All categories",
            ["Plugins.Widgets.InstantSearch.Public.ViewAll"] = "View all results for \"{0}\"",
            ["Plugins.Widgets.InstantSearch.Public.Products"] = "Products",
            ["Plugins.Widgets.InstantSearch.Public.Categories"] = "Categories",
            ["Plugins.Widgets.InstantSearch.Public.Brands"] = "Brands",
            ["Plugins.Widgets.InstantSearch.Public.Pages"] = "Pages",
            ["Plugins.Widgets.InstantSearch.Public.NoResults"] = "No results found.",
            ["Plugins.Widgets.InstantSearch.Public.SearchPlaceholder"] = "Search products, brands, pages…",
        });

        // The base install runs only after the settings, widget activation and resources are in
        // place.
        await base.InstallAsync();
    }

    public override async Task UninstallAsync()
    {
        // Removes the stored InstantSearchSettings before the per-store widget lists are cleaned
        // up.
        await _settingService.DeleteSettingAsync<InstantSearchSettings>();

        var stores = await _storeService.GetAllStoresAsync();
        // Builds the same scope list as InstallAsync, so every scope the widget may have been
        // activated in is visited.
        IEnumerable<int> storeIds = new[] { 0 }.Union(stores.Select(s => s.Id));

        foreach (var storeId in storeIds)
        {
            var widgetSettings = await _settingService.LoadSettingAsync<WidgetSettings>(storeId);
            // Remove returns true only when the name was present, so only changed scopes are
            // saved. Only the first matching entry is removed.
            if (widgetSettings.ActiveWidgetSystemNames.Remove("Widgets.InstantSearch"))
                await _settingService.SaveSettingAsync(widgetSettings, storeId);
        }

        // The argument is the common prefix of every resource key added in InstallAsync.
        await _localizationService.DeleteLocaleResourcesAsync("Plugins.Widgets.InstantSearch");
        // The base uninstall runs last, after the plugin's own data has been cleared.
        await base.UninstallAsync();
    }
}

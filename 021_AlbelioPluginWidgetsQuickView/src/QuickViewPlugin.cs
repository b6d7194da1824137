/*
 * Registers a storefront widget that puts a Quick View button in each product box, and sets it up
 * or tears it down. The host asks GetWidgetZonesAsync where to render and GetWidgetViewComponent
 * what to render there. InstallAsync saves default QuickViewSettings and adds "Widgets.QuickView"
 * to the active widget list of every store plus scope 0. It then adds the English locale resources
 * and finally calls the base install. UninstallAsync reverses each of these steps in the same
 * order. GetConfigurationPageUrl links the admin widget list to the settings page through a named
 * route.
 */
using Microsoft.AspNetCore.Routing;
using Albelio.Core;
using Albelio.Core.Domain.Cms;
using Albelio.Core.Domain.Stores;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Plugins;
using Albelio.Services.Stores;
using Albelio.Web.Framework.Infrastructure;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Widgets.QuickView;

/// <summary>
/// Derives from BasePlugin for install and uninstall, and implements IWidgetPlugin so the host asks
/// it for zones and a view component on each render.
/// </summary>
public class QuickViewPlugin : BasePlugin, IWidgetPlugin
{
    #region Fields

    /// <summary>
    /// The localization service is used only during install and uninstall. The setting and store
    /// services also serve only those steps, while the URL helper serves only the configuration
    /// link.
    /// </summary>
    private readonly ILocalizationService _localizationService;
    private readonly IAlbelioUrlHelper _albelioUrlHelper;
    private readonly ISettingService _settingService;
    private readonly IStoreService _storeService;

    #endregion

    #region Ctor

    public QuickViewPlugin(ILocalizationService localizationService,
        IAlbelioUrlHelper albelioUrlHelper,
        ISettingService settingService,
        IStoreService storeService)
    {
        _localizationService = localizationService;
        _albelioUrlHelper = albelioUrlHelper;
        _settingService = settingService;
        _storeService = storeService;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets a configuration page URL
    /// </summary>
    public override string GetConfigurationPageUrl()
    {
        // RouteUrl looks up the route by name, so this string must match the name under which the
        // configure action's route is registered, or no usable link is produced.
        return _albelioUrlHelper.RouteUrl("Plugin.Widgets.QuickView.Configure");
    }

    /// <summary>
    /// Gets a list of names of a widget zones where this widget should be rendered
    /// </summary>
    public Task<IList<string>> GetWidgetZonesAsync()
    {
        // No asynchronous work is needed, so an already completed task wraps a list holding the
        // single product-box zone.
        return Task.FromResult<IList<string>>(new List<string>
        {
            //Renders a Quick View button inside every product card on listing pages
            PublicWidgetZones.ProductBoxAddinfoAfter
        });
    }

    /// <summary>
    /// Gets a type of a view component for displaying widget zone
    /// </summary>
    /// <param name="widgetZone">Widget zone where it's displayed</param>
    public Type GetWidgetViewComponent(string widgetZone)
    {
        // Only null is rejected. Every other zone name, even one not returned above, gets the same
        // component.
        ArgumentNullException.ThrowIfNull(widgetZone);

        // The zone is not consulted, because the widget is registered for only one zone.
        return typeof(Components.QuickViewButtonViewComponent);
    }

    /// <summary>
    /// Install the plugin
    /// </summary>
    public override async Task InstallAsync()
    {
        //settings
        var settings = new QuickViewSettings
        {
            ButtonText = "Quick view",
            ShowShortDescription = true,
            ShowSku = true,
            ShowAddToCart = true,
            ShowFullDetailsLink = true,
            TrialIssued = false
        };

        // This uses the overload without a store id, so the defaults above land in whatever scope
        // that overload writes to, not in per-store entries.
        await _settingService.SaveSettingAsync(settings);

        //activate widget for all stores
        var stores = await _storeService.GetAllStoresAsync();
        // Union removes duplicates, so stores with ids 1 and 2 give the sequence 0, 1, 2. Scope 0
        // is included so the widget is active in the shared settings as well as in each store.
        var storeIds = new List<int> { 0 }.Union(stores.Select(s => s.Id));
        foreach (var storeId in storeIds)
        {
            var widgetSettings = await _settingService.LoadSettingAsync<WidgetSettings>(storeId);
            // Checking first makes install repeatable: a second run neither adds a duplicate
            // system name nor rewrites unchanged settings.
            if (!widgetSettings.ActiveWidgetSystemNames.Contains("Widgets.QuickView"))
            {
                widgetSettings.ActiveWidgetSystemNames.Add("Widgets.QuickView");
                await _settingService.SaveSettingAsync(widgetSettings, storeId);
            }
        }

        //locale resources
        await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
        {
            ["Plugins.Widgets.QuickView.License"] = "License",
            ["Plugins.Widgets.QuickView.License.Valid"] = "Valid",
            ["Plugins.Widgets.QuickView.License.Invalid"] = "Invalid",
            ["Plugins.Widgets.QuickView.Fields.PurchaseCode"] = "Purchase code",
            ["Plugins.Widgets.QuickView.Fields.PurchaseCode.Hint"] = "Enter the purchase code from your license.",
            ["Plugins.Widgets.QuickView.Fields.ButtonText"] = "Button text",
            ["Plugins.Widgets.QuickView.Fields.ButtonText.Hint"] = "Label of the Quick View button shown on each product card.",
            ["Plugins.Widgets.QuickView.Fields.ShowShortDescription"] = "Show short description",
            ["Plugins.Widgets.QuickView.Fields.ShowShortDescription.Hint"] = "Display the product short description in the modal.",
            ["Plugins.Widgets.QuickView.Fields.ShowSku"] = "Show SKU",
            ["Plugins.Widgets.QuickView.Fields.ShowSku.Hint"] = "Display the product SKU in the modal.",
            ["Plugins.Widgets.QuickView.Fields.ShowAddToCart"] = "Show 'Add to cart' button",
            ["Plugins.Widgets.QuickView.Fields.ShowAddToCart.Hint"] = "Show a one-click add-to-cart button for products without required attributes.",
            ["Plugins.Widgets.QuickView.Fields.ShowFullDetailsLink"] = "Show 'View full details' link",
            ["Plugins.Widgets.QuickView.Fields.ShowFullDetailsLink.Hint"] = "Show a link to the full product page from the modal.",
            ["Plugins.Widgets.QuickView.Public.QuickView"] = "Quick view",
            ["Plugins.Widgets.QuickView.Public.Close"] = "Close",
            ["Plugins.Widgets.QuickView.Public.ViewFullDetails"] = "View full details",
            ["Plugins.Widgets.QuickView.Public.AddToCart"] = "Add to cart",
            ["Plugins.Widgets.QuickView.Public.SelectOptions"] = "Select options",
            ["Plugins.Widgets.QuickView.Public.LoadError"] = "Could not load product details. Please try again.",
            ["Plugins.Widgets.QuickView.Public.Sku"] = "SKU"
        });

        // The base install runs only after settings, widget activation and resources have all been
        // saved.
        await base.InstallAsync();
    }

    /// <summary>
    /// Uninstall the plugin
    /// </summary>
    public override async Task UninstallAsync()
    {
        //settings
        await _settingService.DeleteSettingAsync<QuickViewSettings>();

        //deactivate widget for all stores
        var stores = await _storeService.GetAllStoresAsync();
        // This builds the same id set as install, so every scope that install may have activated
        // is visited again here.
        var storeIds = new List<int> { 0 }.Union(stores.Select(s => s.Id));
        foreach (var storeId in storeIds)
        {
            var widgetSettings = await _settingService.LoadSettingAsync<WidgetSettings>(storeId);
            // Remove returns true only when the name was present, so stores that never had the
            // widget active are not saved again.
            if (widgetSettings.ActiveWidgetSystemNames.Remove("Widgets.QuickView"))
                await _settingService.SaveSettingAsync(widgetSettings, storeId);
        }

        //locale resources
        await _localizationService.DeleteLocaleResourcesAsync("Plugins.Widgets.QuickView");

        // The base uninstall runs last, after the settings and locale resources have been deleted.
        await base.UninstallAsync();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets a value indicating whether to hide this plugin on the widget list page in the admin area
    /// </summary>
    public bool HideInWidgetList => false;

    #endregion
}

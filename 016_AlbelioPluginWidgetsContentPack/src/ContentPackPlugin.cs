/*
 * Registers a widget plugin that tells the host which widget zones to render in and which view
 * component serves each zone. It also installs and removes the plugin's settings and locale
 * resources. GetWidgetZonesAsync reads every stored pack-list JSON row from the raw settings and
 * collects the zones of packs that have both a content path and a zone. It then adds a fixed set
 * of product-page zones. GetWidgetViewComponent sends a zone to the admin product component, to
 * the public product component for zones in _productPublicZones, or to the generic component
 * otherwise.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Core.Domain.Stores;
using Albelio.Plugin.Widgets.ContentPack.Components;
using Albelio.Plugin.Widgets.ContentPack.Models;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Plugins;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Web.Framework.Infrastructure;

namespace Albelio.Plugin.Widgets.ContentPack;

public class ContentPackPlugin : BasePlugin, IWidgetPlugin
{
    private readonly ILocalizationService _localizationService;
    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;
    private readonly IWebHelper _webHelper;

    public ContentPackPlugin(
        ILocalizationService localizationService,
        ISettingService settingService,
        IStoreContext storeContext,
        IWebHelper webHelper)
    {
        _localizationService = localizationService;
        _settingService = settingService;
        _storeContext = storeContext;
        _webHelper = webHelper;
    }

    #region IWidgetPlugin

    /// <summary>
    /// Reads raw settings rows instead of loading ContentPackSettings, so every row carrying the
    /// pack-list name contributes zones, not one loaded value. The name is matched
    /// case-insensitively.
    /// </summary>
    public async Task<IList<string>> GetWidgetZonesAsync()
    {
        var zones = new List<string>();

        var allSettings = await _settingService.GetAllSettingsAsync();
        var packsJsonRows = allSettings
            .Where(s => s.Name.Equals("contentpacksettings.packsjson", StringComparison.OrdinalIgnoreCase));

        foreach (var row in packsJsonRows)
        {
            // Blank rows are skipped before parsing. A row holding the JSON literal null
            // deserializes to null and is treated as an empty list.
            if (string.IsNullOrWhiteSpace(row.Value))
                continue;

            // A row that fails to parse is skipped whole, so one bad row does not keep the zones
            // of other rows out of the result.
            try
            {
                var packs = System.Text.Json.JsonSerializer.Deserialize<List<ContentPackItem>>(row.Value)
                            ?? new List<ContentPackItem>();

                // Only packs with both a content path and a zone count. Zones are trimmed so that
                // ' X ' and 'x' become one entry after the case-insensitive Distinct below.
                zones.AddRange(
                    packs
                        .Where(p => !string.IsNullOrWhiteSpace(p.ContentPath) && !string.IsNullOrWhiteSpace(p.WidgetZone))
                        .Select(p => p.WidgetZone.Trim())
                );
            }
            catch
            {
                // ignore broken JSON rows for robustness
            }
        }

        // The admin product block and the eight public product-page zones are added even when no
        // packs exist, so the product-level components always have zones to render in.
        zones.Add(AdminWidgetZones.ProductDetailsBlock);
        zones.Add(PublicWidgetZones.ProductDetailsTop);
        zones.Add(PublicWidgetZones.ProductDetailsBottom);
        zones.Add(PublicWidgetZones.ProductDetailsAfterPictures);
        zones.Add(PublicWidgetZones.ProductDetailsBeforeCollateral);
        zones.Add(PublicWidgetZones.ProductDetailsEssentialTop);
        zones.Add(PublicWidgetZones.ProductDetailsEssentialBottom);
        zones.Add(PublicWidgetZones.ProductDetailsOverviewTop);
        zones.Add(PublicWidgetZones.ProductDetailsOverviewBottom);
      

        // Duplicates are removed with a case-insensitive comparer, the same one
        // _productPublicZones uses. A pack zone that repeats a fixed zone therefore appears once,
        // under the spelling seen first.
        return zones.Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();
    }

    /// <summary>
    /// Builds the admin configure route by appending it directly to the store location, with no
    /// separator added between the two.
    /// </summary>
    public override string GetConfigurationPageUrl()
    {
        return $"{_webHelper.GetStoreLocation()}Admin/WidgetsContentPack/Configure";
    }

    /// <summary>
    /// Gets a type of a view component for displaying widget
    /// </summary>
    /// <param name="widgetZone">Name of the widget zone</param>
    /// <returns>View component type</returns>
   
    public Type GetWidgetViewComponent(string widgetZone)
    {
        // Product admin block
        if (string.Equals(widgetZone, AdminWidgetZones.ProductDetailsBlock, StringComparison.InvariantCultureIgnoreCase))
            return typeof(ProductContentPackAdminViewComponent);

        // Product public zones – limited set
        if (_productPublicZones.Contains(widgetZone))
            return typeof(ProductContentPackPublicViewComponent);

        // All other zones keep using the generic widget
        return typeof(WidgetsContentPackViewComponent);
    }

    #endregion

    #region Install/Uninstall

    /// <summary>
    /// Saves a fresh ContentPackSettings, so MaxUploadSizeMB starts at 200 and the other properties
    /// at their defaults. The English locale strings are added next, and the base install runs
    /// last.
    /// </summary>
    public override async Task InstallAsync()
    {
        // Settings
        var settings = new ContentPackSettings();
        await _settingService.SaveSettingAsync(settings);

        // Localization (basic, can be extended)
        await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
        {
            ["Plugins.Widgets.ContentPack.Title"] = "Title",
            ["Plugins.Widgets.ContentPack.Title.Hint"] = "Optional title for this content pack.",

            ["Plugins.Widgets.ContentPack.FullScreen"] = "Full screen",
            ["Plugins.Widgets.ContentPack.FullScreen.Hint"] = "Stretches the content area to fill the entire viewport.",

            ["Plugins.Widgets.ContentPack.Height"] = "Height (px)",
            ["Plugins.Widgets.ContentPack.Height.Hint"] = "Fixed height in pixels. Only used when 'Full screen' is unchecked.",

            ["Plugins.Widgets.ContentPack.Width"] = "Width (px)",
            ["Plugins.Widgets.ContentPack.Width.Hint"] = "Fixed width in pixels. Leave 0 for full width.",

            ["Plugins.Widgets.ContentPack.PurchaseCode"] = "Purchase code",
            ["Plugins.Widgets.ContentPack.PurchaseCode.Hint"] = "Enter the purchase code from your license to activate the plugin.",

            ["Plugins.Widgets.ContentPack.License"] = "License",
            ["Plugins.Widgets.ContentPack.License.Valid"] = "License is valid",
            ["Plugins.Widgets.ContentPack.License.Invalid"] = "License is not valid",
            ["Plugins.Widgets.ContentPack.WidgetZone"] = "Widget zone",
            ["Plugins.Widgets.ContentPack.WidgetZone.Hint"] = "Select the widget zone where this content pack should be displayed.",
            ["Plugins.Widgets.ContentPack.WidgetZones.CustomPlaceholder"] = "Type custom widget zone name…",
            ["Plugins.Widgets.ContentPack.WidgetZones.AddCustom"] = "Add",
            ["Plugins.Widgets.ContentPack.AddPack"] = "Add Content Pack",
            ["Plugins.Widgets.ContentPack.Packs"] = "Content Packs",
            ["Plugins.Widgets.ContentPack.Packs.NoPacks"] = "No content packs have been added yet.",
            ["Plugins.Widgets.ContentPack.Packs.Delete"] = "Delete",
            ["Plugins.Widgets.ContentPack.NewPack"] = "New Content Pack",
            ["Plugins.Widgets.ContentPack.ResetLocale"] = "Reset locale resources",
            ["Plugins.Widgets.ContentPack.UploadZip"] = "Upload ZIP file",
            ["Plugins.Widgets.ContentPack.UploadZip.Hint"] = "Upload a .zip file containing an index.html and its assets (JS, CSS, images).",
            ["Plugins.Widgets.ContentPack.MaxUploadSizeMB"] = "Max upload size (MB)",
            ["Plugins.Widgets.ContentPack.MaxUploadSizeMB.Hint"] = "Maximum allowed zip file upload size in megabytes. Default is 200 MB.",

            ["Plugins.Widgets.ContentPack.ProductContentPack"] = "Product Content Pack",
            ["Plugins.Widgets.ContentPack.ProductContentPack.WidgetZone"] = "Display position",
            ["Plugins.Widgets.ContentPack.ProductContentPack.WidgetZone.Hint"] = "Select where the content pack should appear on the product page.",
        });

        await base.InstallAsync();
    }

    public override async Task UninstallAsync()
    {
        // Removes the stored ContentPackSettings values, including the pack list and purchase
        // code. The resources are removed by a prefix that every key added in InstallAsync starts
        // with.
        await _settingService.DeleteSettingAsync<ContentPackSettings>();

        await _localizationService.DeleteLocaleResourcesAsync("Plugins.Widgets.ContentPack");

        await base.UninstallAsync();
    }

    #endregion

    #region Hide from widget list (optional)

    // false => widget shows up in admin Widget management
    public bool HideInWidgetList => false;

    #endregion

    /// <summary>
    /// Holds the public product zones that are routed to the public product component, compared
    /// case-insensitively. It lists the same eight zones GetWidgetZonesAsync adds, so keep the two
    /// lists in step when a zone changes.
    /// </summary>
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

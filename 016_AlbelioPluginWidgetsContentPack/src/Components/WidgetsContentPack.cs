/*
 * Renders a single store-wide content pack iframe for the widget zone being drawn. After a license
 * check, it loads the plugin settings for the current store and deserializes their PacksJson list.
 * It then picks the first pack whose zone matches and turns it into one PublicInfoModel for the
 * PublicInfo view. Unlike the per-product component, nothing at all is rendered when the plugin is
 * unlicensed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Plugin.Widgets.ContentPack.Models;
using Albelio.Plugin.Widgets.ContentPack.Services;
using Albelio.Services.Configuration;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Widgets.ContentPack.Components;

/// <summary>
/// Component rendering a global content pack (iframe) on public store pages.
/// The pack list comes from the plugin settings of the current store, falling
/// back to the all-stores settings when the store has none.
/// </summary>
[ViewComponent(Name = "WidgetsContentPack")]
public class WidgetsContentPackViewComponent : AlbelioViewComponent
{
    private readonly IStoreContext _storeContext;
    private readonly ISettingService _settingService;
    private readonly IContentPackLicenseService _licenseService;

    public WidgetsContentPackViewComponent(
        IStoreContext storeContext,
        ISettingService settingService,
        IContentPackLicenseService licenseService)
    {
        _storeContext = storeContext;
        _settingService = settingService;
        _licenseService = licenseService;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        if (!await _licenseService.IsLicensedAsync())
            return Content(string.Empty);

        var store = await _storeContext.GetCurrentStoreAsync();
        var settings = await _settingService.LoadSettingAsync<ContentPackSettings>(store.Id);
        // The fallback runs only for a real store (Id above 0) whose PacksJson is blank. The
        // store-0 settings replace them only when they hold a list. So a store with Id 3, an empty
        // PacksJson and a filled all-stores list renders the all-stores packs.
        if (string.IsNullOrWhiteSpace(settings.PacksJson) && store.Id > 0)
        {
            var globalSettings = await _settingService.LoadSettingAsync<ContentPackSettings>(0);
            if (!string.IsNullOrWhiteSpace(globalSettings.PacksJson))
                settings = globalSettings;
        }

        List<ContentPackItem> allPacks;
        try
        {
            // No options are passed, so System.Text.Json matches property names case-sensitively
            // here, unlike the product components. Blank JSON, a JSON null or a parse failure all
            // leave an empty list, and the zone lookup below then finds nothing.
            allPacks = string.IsNullOrWhiteSpace(settings.PacksJson)
                ? new List<ContentPackItem>()
                : JsonSerializer.Deserialize<List<ContentPackItem>>(settings.PacksJson) ?? new List<ContentPackItem>();
        }
        catch { allPacks = new List<ContentPackItem>(); }

        // Only the first matching pack is rendered, even when several share the zone. The
        // comparison trims the stored zone, ignores case, and skips packs with a blank
        // ContentPath.
        var matched = allPacks.FirstOrDefault(p =>
            !string.IsNullOrWhiteSpace(p.ContentPath) &&
            string.Equals(p.WidgetZone?.Trim(), widgetZone, StringComparison.InvariantCultureIgnoreCase));

        if (matched == null)
            return Content(string.Empty);

        // Title is passed through as stored, FullScreen comes from the pack, and Height falls back
        // to 500 when it is not positive. IsLicensed is fixed to true because unlicensed calls
        // have already returned.
        var model = new PublicInfoModel
        {
            IframeSrc    = matched.ContentPath + "index.html",
            Title        = matched.Title,
            FullScreen   = matched.FullScreen,
            Height       = matched.Height > 0 ? matched.Height : 500,
            Width        = matched.Width,
            MarginTop    = matched.MarginTop,
            MarginRight  = matched.MarginRight,
            MarginBottom = matched.MarginBottom,
            MarginLeft   = matched.MarginLeft,
            IsLicensed   = true
        };

        return View("~/Plugins/Widgets.ContentPack/Views/PublicInfo.cshtml", model);
    }
}

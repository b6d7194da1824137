/*
 * Renders the flipbooks set up in plugin settings for a storefront widget zone, and only when the
 * plugin is licensed. Settings for the current store are loaded first; if that store has no
 * FlipbooksJson, global settings from store 0 are used. Two sources are merged. One is a single
 * legacy book described by flat settings fields, with its zones listed separated by ';'. The other
 * is each matching entry in FlipbooksJson. BuildPublicInfoModel turns each match into URLs and
 * drops any book whose pages folder is missing on disk. One resulting model uses the single-book
 * view; more use the list view.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.PdfFlipbook.Models;
using Albelio.Plugin.Widgets.PdfFlipbook.Services;
using Albelio.Services.Configuration;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Components;

/// <summary>
/// Renders flipbooks on public store pages (CMS widget zones).
/// </summary>
[ViewComponent(Name = "WidgetsPdfFlipbook")]
public class WidgetsPdfFlipbookViewComponent : AlbelioViewComponent
{
    private readonly IStoreContext _storeContext;
    private readonly ISettingService _settingService;
    private readonly IAlbelioFileProvider _fileProvider;
    private readonly IPdfFlipbookLicenseService _licenseService;

    public WidgetsPdfFlipbookViewComponent(
        IStoreContext storeContext,
        ISettingService settingService,
        IAlbelioFileProvider fileProvider,
        IPdfFlipbookLicenseService licenseService)
    {
        _storeContext = storeContext;
        _settingService = settingService;
        _fileProvider = fileProvider;
        _licenseService = licenseService;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        // Unlike the product component, an unlicensed install renders nothing here.
        var isLicensed = await _licenseService.IsLicensedAsync();
        if (!isLicensed)
            return Content(string.Empty);

        var store = await _storeContext.GetCurrentStoreAsync();
        var settings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(store.Id);

        // If the current store is not configured and current store is not global, fall back to global settings
        if (string.IsNullOrWhiteSpace(settings.FlipbooksJson) && store.Id > 0)
        {
            // Store 0 holds the global settings. The whole settings object is swapped, so the
            // store's own legacy fields are ignored after the swap.
            var globalSettings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(0);
            if (!string.IsNullOrWhiteSpace(globalSettings.FlipbooksJson))
                settings = globalSettings;
        }

        var models = new List<PublicInfoModel>();

        // The legacy single book is used only when page count, client id and version are all set.
        if (settings.TotalPages > 0 && !string.IsNullOrEmpty(settings.ClientId) && !string.IsNullOrEmpty(settings.BookVersion))
        {
            // For example, "HomepageTop; ProductDetailsTop;;" gives two trimmed zones;
            // RemoveEmptyEntries drops the empty pieces.
            var legacyZones = string.IsNullOrWhiteSpace(settings.WidgetZones)
                ? []
                : settings.WidgetZones.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(z => z.Trim());

            if (legacyZones.Any(z => string.Equals(z, widgetZone, StringComparison.InvariantCultureIgnoreCase)))
            {
                // Legacy settings have no margin fields, so zero margins are passed.
                var m = BuildPublicInfoModel(
                    settings.ClientId, settings.BookVersion, settings.BookNumber,
                    settings.TotalPages, settings.FlipbookHeight, settings.FlipbookWidth,
                    settings.FullPage, settings.BackgroundColor, isLicensed, 0, 0, 0, 0);
                // A null result means the pages folder was not found on disk, and that book is
                // skipped without error.
                if (m != null)
                    models.Add(m);
            }
        }

        // JSON entries are added after the legacy book, so the legacy book comes first when
        // several models render.
        if (!string.IsNullOrWhiteSpace(settings.FlipbooksJson))
        {
            try
            {
                // No options are passed here, unlike in the product components, so JSON property
                // names must match FlipbookItem's casing exactly.
                var flipbooks = System.Text.Json.JsonSerializer.Deserialize<List<FlipbookItem>>(settings.FlipbooksJson) ?? [];
                // This uses the same entry filter as the product component: pages, client id,
                // version, and a trimmed zone compared without regard to case.
                foreach (var f in flipbooks.Where(f =>
                    f.TotalPages > 0
                    && !string.IsNullOrWhiteSpace(f.ClientId)
                    && !string.IsNullOrWhiteSpace(f.BookVersion)
                    && string.Equals(f.WidgetZone?.Trim(), widgetZone, StringComparison.InvariantCultureIgnoreCase)))
                {
                    var m = BuildPublicInfoModel(
                        f.ClientId, f.BookVersion, f.BookNumber,
                        f.TotalPages, f.FlipbookHeight, f.FlipbookWidth,
                        f.FullPage, f.BackgroundColor, isLicensed, f.MarginTop, f.MarginRight, f.MarginBottom, f.MarginLeft);
                    if (m != null)
                        models.Add(m);
                }
            }
            catch
            {
                // Invalid JSON — silently ignore
            }
        }

        // A parse failure, no matching zone and missing folders all end here with no output.
        if (!models.Any())
            return Content(string.Empty);

        if (models.Count == 1)
            return View("~/Plugins/Widgets.PdfFlipbook/Views/PublicInfo.cshtml", models[0]);

        // Two or more books use the view that the product component also renders its list with.
        return View("~/Plugins/Widgets.PdfFlipbook/Views/ProductFlipbookPublic.cshtml", (IList<PublicInfoModel>)models);
    }

    /// <summary>
    /// This builds one book's URLs and display values. It returns null when the pages folder for
    /// that book and version does not exist under the plugin's flipbook-data directory.
    /// </summary>
    private PublicInfoModel? BuildPublicInfoModel(
        string clientId, string bookVersion, int bookNumber,
        int totalPages, int flipbookHeight, int flipbookWidth, bool fullPage, string? backgroundColor, bool isLicensed,
        int marginTop = 0, int marginRight = 0, int marginBottom = 0, int marginLeft = 0)
    {
        // A book number of 0 or below becomes 1. Only books above 1 add a suffix: book 1 uses
        // "pages", book 2 uses "pages2". The PDF name always includes the number, as in
        // "katalog1.pdf".
        var resolvedBook = bookNumber > 0 ? bookNumber : 1;
        var suffix = resolvedBook > 1 ? resolvedBook.ToString() : "";
        // The virtual path is mapped to a physical one so the folder can be checked on disk before
        // any URL is built.
        var relativePath = _fileProvider.MapPath($"~/Plugins/Widgets.PdfFlipbook/flipbook-data/{clientId}/{bookVersion}/pages{suffix}");
        if (!_fileProvider.DirectoryExists(relativePath))
            return null;

        // This is the web URL for the same folder that was checked on disk, minus the pages part.
        var baseUrl = $"/Plugins/Widgets.PdfFlipbook/flipbook-data/{clientId}/{bookVersion}";
        return new PublicInfoModel
        {
            IMGFiles = $"{baseUrl}/pages{suffix}/{{page}}.png",
            JSONFile = $"{baseUrl}/pages{suffix}/jsonfile.js",
            PDFFile = $"/Plugins/Widgets.PdfFlipbook/flipbook-data/{clientId}/katalog{resolvedBook}.pdf",
            ViewerBasePath = "/Plugins/Widgets.PdfFlipbook/Content",
            FlipbookHeight = flipbookHeight > 0 ? flipbookHeight : 0,
            FlipbookWidth = flipbookWidth,
            FullPage = fullPage,
            TotalPages = totalPages,
            BackgroundColor = !string.IsNullOrEmpty(backgroundColor) ? backgroundColor : "#2c2c2c",
            IsLicensed = isLicensed,
            MarginTop = marginTop,
            MarginRight = marginRight,
            MarginBottom = marginBottom,
            MarginLeft = marginLeft,
        };
    }
}

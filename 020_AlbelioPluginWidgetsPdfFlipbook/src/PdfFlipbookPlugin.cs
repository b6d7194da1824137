/*
 * Registers a PDF flipbook widget plugin on the Albelio platform, deciding which widget zones it
 * appears in and which view component draws each zone, and setting up or removing its settings,
 * locale strings and data folder. GetWidgetZonesAsync builds the zone list from two kinds of
 * stored setting rows, then appends a fixed set of admin and product-page zones.
 * GetWidgetViewComponent maps those same zones back to one of three components, so the zone list
 * and the lookup set must stay in step. InstallAsync creates the ClientId that UninstallAsync
 * later uses to find the data folder it deletes.
 */
using Microsoft.AspNetCore.Http;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Configuration;
using Albelio.Core.Domain.Cms;
using Albelio.Core.Domain.Configuration;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.PdfFlipbook.Components;
using Albelio.Plugin.Widgets.PdfFlipbook.Models;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Plugins;
using Albelio.Services.Security;
using Albelio.Web.Framework.Infrastructure;
using System.Net.Http;
using System.Text.Json;

namespace Albelio.Plugin.Widgets.PdfFlipbook;

/// <summary>
/// Exposed to the platform both as an installable plugin and as a widget source.
/// </summary>
public class PdfFlipbookPlugin : BasePlugin, IWidgetPlugin
{
    private readonly ILocalizationService _localizationService;
    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;
    private readonly IWebHelper _webHelper;
    private readonly IAlbelioFileProvider _fileProvider;

    public PdfFlipbookPlugin(
        ILocalizationService localizationService,
        ISettingService settingService,
        IStoreContext storeContext,
        IWebHelper webHelper,
        IAlbelioFileProvider fileProvider)
    {
        _localizationService = localizationService;
        _settingService = settingService;
        _storeContext = storeContext;
        _webHelper = webHelper;
        _fileProvider = fileProvider;
    }

    public async Task<IList<string>> GetWidgetZonesAsync()
    {
        var zones = new List<string>();

        // Setting rows are matched below by name only, never by store, so a zone set up for any
        // store is registered for all of them.
        var allSettings = await _settingService.GetAllSettingsAsync();

        // Per-store widget zones setting
        var widgetZoneRows = allSettings.Where(s =>
            s.Name.Equals("pdfflipbooksettings.widgetzones", StringComparison.OrdinalIgnoreCase));
        foreach (var row in widgetZoneRows)
        {
            if (string.IsNullOrWhiteSpace(row.Value))
                continue;

            // Blank parts are trimmed and then dropped, e.g. "a; b ; ;" splits into "a", " b ", "
            // ", which trim to "a", "b", "" and leave "a" and "b".
            zones.AddRange(row.Value.Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(z => z.Trim())
                .Where(z => !string.IsNullOrEmpty(z)));
        }

        // Widget zones from flipbooks JSON
        var flipbookJsonRows = allSettings.Where(s =>
            s.Name.Equals("pdfflipbooksettings.flipbooksjson", StringComparison.OrdinalIgnoreCase));
        foreach (var row in flipbookJsonRows)
        {
            if (string.IsNullOrWhiteSpace(row.Value))
                continue;

            try
            {
                // The null-coalescing fallback covers a row whose JSON is the literal null, which
                // deserializes to null rather than throwing.
                var flipbooks = System.Text.Json.JsonSerializer.Deserialize<List<FlipbookItem>>(row.Value) ?? new();
                // Only flipbooks that already have pages and a non-blank zone add a zone, so an
                // entry with TotalPages of 0 registers nothing.
                zones.AddRange(flipbooks
                    .Where(f => f.TotalPages > 0 && !string.IsNullOrWhiteSpace(f.WidgetZone))
                    .Select(f => f.WidgetZone.Trim()));
            }
            catch { }
        }

        // The home page fallback is added only when neither settings source gave a zone, and it is
        // checked before the fixed zones are appended so that they cannot suppress it.
        if (!zones.Any())
            zones.Add(PublicWidgetZones.HomepageTop);

        // The admin product block is always registered and is routed to the admin component by
        // GetWidgetViewComponent.
        zones.Add(AdminWidgetZones.ProductDetailsBlock);

        // Public zones used for product page flipbooks
        zones.Add(PublicWidgetZones.ProductDetailsTop);
        zones.Add(PublicWidgetZones.ProductDetailsBottom);
        zones.Add(PublicWidgetZones.ProductDetailsAfterPictures);
        zones.Add(PublicWidgetZones.ProductDetailsBeforeCollateral);
        zones.Add(PublicWidgetZones.ProductDetailsEssentialTop);
        zones.Add(PublicWidgetZones.ProductDetailsEssentialBottom);
        zones.Add(PublicWidgetZones.ProductDetailsOverviewTop);
        zones.Add(PublicWidgetZones.ProductDetailsOverviewBottom);

        // Duplicates are removed without regard to case, e.g. a zone named both in the semicolon
        // list and in a flipbook's WidgetZone is returned once.
        return zones.Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();
    }

    public override string GetConfigurationPageUrl()
    {
        // Builds the absolute URL of the admin Configure action from the store's base location.
        return _webHelper.GetStoreLocation() + "Admin/WidgetsPdfFlipbook/Configure";
    }

    public Type GetWidgetViewComponent(string widgetZone)
    {
        // The admin zone is tested first; every other zone falls through to the product set and
        // then to the general component.
        if (string.Equals(widgetZone, AdminWidgetZones.ProductDetailsBlock, StringComparison.InvariantCultureIgnoreCase))
            return typeof(ProductFlipbookAdminViewComponent);

        // Any zone outside that set, including custom zones typed into settings, gets the general
        // flipbook component.
        if (_productPublicZones.Contains(widgetZone))
            return typeof(ProductFlipbookPublicViewComponent);

        return typeof(WidgetsPdfFlipbookViewComponent);
    }

    /// <summary>
    /// Static and case-insensitive, matching the comparer used when the zone list is deduplicated;
    /// it holds the same eight zones appended in GetWidgetZonesAsync.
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
        PublicWidgetZones.ProductDetailsOverviewBottom
    };

    public override async Task InstallAsync()
    {
        // A new GUID is generated on every install and names this install's data folder; a width
        // of 0 means full width according to the locale hint below.
        var settings = new PdfFlipbookSettings
        {
            ClientId = Guid.NewGuid().ToString(),
            FlipbookHeight = 700,
            FlipbookWidth = 0,
            FullPage = false,
            BackgroundColor = "#2c2c2c",
            WidgetZones = PublicWidgetZones.HomepageTop
        };
        await _settingService.SaveSettingAsync(settings);

        // Every key shares the "Plugins.Widgets.PdfFlipbook" prefix, which lets UninstallAsync
        // remove them all with one prefix delete.
        await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
        {
            ["Plugins.Widgets.PdfFlipbook.PdfFile"] = "PDF file",
            ["Plugins.Widgets.PdfFlipbook.PdfFile.Hint"] = "Upload a PDF file to convert into a flipbook.",
            ["Plugins.Widgets.PdfFlipbook.TotalPages"] = "Total pages",
            ["Plugins.Widgets.PdfFlipbook.TotalPages.Hint"] = "Number of pages in the current flipbook.",
            ["Plugins.Widgets.PdfFlipbook.FlipbookHeight"] = "Flipbook height (px)",
            ["Plugins.Widgets.PdfFlipbook.FlipbookHeight.Hint"] = "Display height of the flipbook in pixels. Use 0 for auto height.",
            ["Plugins.Widgets.PdfFlipbook.FlipbookWidth"] = "Flipbook width (px)",
            ["Plugins.Widgets.PdfFlipbook.FlipbookWidth.Hint"] = "Display width of the flipbook in pixels. Leave 0 for full width. Only used when 'Full page' is unchecked.",
            ["Plugins.Widgets.PdfFlipbook.FullPage"] = "Full page",
            ["Plugins.Widgets.PdfFlipbook.FullPage.Hint"] = "When checked, the flipbook stretches to fill the entire viewport. Uncheck to set fixed dimensions.",
            ["Plugins.Widgets.PdfFlipbook.WidgetZones"] = "Widget zones",
            ["Plugins.Widgets.PdfFlipbook.WidgetZones.Hint"] = "Select one or more widget zones where the flipbook should be displayed.",
            ["Plugins.Widgets.PdfFlipbook.WidgetZones.CustomPlaceholder"] = "Type custom widget zone name…",
            ["Plugins.Widgets.PdfFlipbook.WidgetZones.AddCustom"] = "Add",
            ["Plugins.Widgets.PdfFlipbook.Upload"] = "Upload PDF",
            ["Plugins.Widgets.PdfFlipbook.Upload.Success"] = "PDF has been converted successfully ({0} pages).",
            ["Plugins.Widgets.PdfFlipbook.Upload.Error"] = "Error converting PDF: {0}",
            ["Plugins.Widgets.PdfFlipbook.NoFlipbook"] = "No flipbook has been generated yet. Upload a PDF file to get started.",
            ["Plugins.Widgets.PdfFlipbook.CurrentPdf"] = "Current PDF: {0}",
            ["Plugins.Widgets.PdfFlipbook.Settings"] = "Flipbook Settings",
            ["Plugins.Widgets.PdfFlipbook.BackgroundColor"] = "Background color",
            ["Plugins.Widgets.PdfFlipbook.BackgroundColor.Hint"] = "Pick the background color for the flipbook viewer area.",
            ["Plugins.Widgets.PdfFlipbook.WidgetZoneSettings"] = "Widget Zones",
            ["Plugins.Widgets.PdfFlipbook.ResetDefaults"] = "Reset defaults",
            ["Plugins.Widgets.PdfFlipbook.PurchaseCode"] = "Purchase code",
            ["Plugins.Widgets.PdfFlipbook.PurchaseCode.Hint"] = "Enter the purchase code from your license.",
            ["Plugins.Widgets.PdfFlipbook.License"] = "License",
            ["Plugins.Widgets.PdfFlipbook.License.Valid"] = "✔ Licensed",
            ["Plugins.Widgets.PdfFlipbook.License.Invalid"] = "✖ Unlicensed",
            ["Plugins.Widgets.PdfFlipbook.Flipbooks"] = "Flipbook Collection",
            ["Plugins.Widgets.PdfFlipbook.Flipbooks.NoFlipbooks"] = "No flipbooks have been added to the collection yet.",
            ["Plugins.Widgets.PdfFlipbook.Flipbooks.Delete"] = "Delete",
            ["Plugins.Widgets.PdfFlipbook.AddFlipbook"] = "Add Flipbook",
            ["Plugins.Widgets.PdfFlipbook.NewFlipbook"] = "New Flipbook",
            ["Plugins.Widgets.PdfFlipbook.Title"] = "Title",
            ["Plugins.Widgets.PdfFlipbook.Title.Hint"] = "Optional title for this flipbook.",
            ["Plugins.Widgets.PdfFlipbook.ProductFlipbook"] = "Product Flipbook",
            ["Plugins.Widgets.PdfFlipbook.ProductFlipbook.WidgetZone"] = "Display position",
            ["Plugins.Widgets.PdfFlipbook.ProductFlipbook.WidgetZone.Hint"] = "Select where the flipbook should appear on the product page.",
            ["Plugins.Widgets.PdfFlipbook.ProductFlipbook.Remove"] = "Remove flipbook"
        });

        // The base install runs only after settings and resources are saved.
        await base.InstallAsync();
    }

    public override async Task UninstallAsync()
    {
        // Settings are loaded before they are deleted below, because the ClientId is needed to
        // find the folder.
        var settings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>();
        // With an empty ClientId there is no folder path to build, so file cleanup is skipped.
        if (!string.IsNullOrEmpty(settings.ClientId))
        {
            var dataPath = _fileProvider.MapPath($"~/Plugins/Widgets.PdfFlipbook/flipbook-data/{settings.ClientId}");
            if (_fileProvider.DirectoryExists(dataPath))
            {
                // A failed delete is swallowed so that uninstall still removes the settings and
                // locale resources.
                try { _fileProvider.DeleteDirectory(dataPath); } catch { }
            }
        }

        await _settingService.DeleteSettingAsync<PdfFlipbookSettings>();
        await _localizationService.DeleteLocaleResourcesAsync("Plugins.Widgets.PdfFlipbook");

        await base.UninstallAsync();
    }

    /// <summary>
    /// Keeps the plugin visible in the admin widget list.
    /// </summary>
    public bool HideInWidgetList => false;
}

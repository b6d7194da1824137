/*
 * Admin-only controller behind the PdfFlipbook configuration page. It turns uploaded PDFs into
 * page images under the plugin's flipbook-data folder and records where they live. There are three
 * kinds of flipbook: a single legacy flipbook kept in individual settings fields, a store-scoped
 * collection serialized as JSON in FlipbooksJson, and per-product lists serialized into the
 * product's "FlipbookPluginData" generic attribute. Most actions check the MANAGE_WIDGETS
 * permission, load settings for the active store scope, change them, save, clear the settings
 * cache and then return the re-rendered page by calling Configure(); product actions answer with
 * JSON instead. Each entry's ClientId names its data folder, so deleting an entry also deletes
 * that folder.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Core;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.PdfFlipbook.Models;
using Albelio.Services.Common;
using Albelio.Services.Catalog;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Infrastructure;
using Albelio.Web.Framework.Mvc.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Controllers;

/// <summary>
/// Restricts every action to the admin area and requires a valid antiforgery token on posted forms;
/// each action still performs its own MANAGE_WIDGETS permission check.
/// </summary>
[AuthorizeAdmin]
[Area(AreaNames.ADMIN)]
[AutoValidateAntiforgeryToken]
public class WidgetsPdfFlipbookController : BasePluginController
{
    private readonly ILocalizationService _localizationService;
    private readonly INotificationService _notificationService;
    private readonly IPermissionService _permissionService;
    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;
    /// <summary>
    /// The converter receives a GUID and a base path; the delete actions later look for the output
    /// under a folder named after that GUID inside flipbook-data.
    /// </summary>
    private readonly Services.IFlipbookConverter _flipbookConverter;
    private readonly IAlbelioFileProvider _fileProvider;
    private readonly Services.IPdfFlipbookLicenseService _licenseService;
    private readonly IGenericAttributeService _genericAttributeService;
    private readonly IProductService _productService;
    /// <summary>
    /// Used only by FetchTrialLicenseAsync, which asks for the named client "PdfFlipbookTrial" and
    /// sets its own 10-second timeout.
    /// </summary>
    private readonly System.Net.Http.IHttpClientFactory _httpClientFactory;
    private readonly IStoreService _storeService;

    public WidgetsPdfFlipbookController(
        ILocalizationService localizationService,
        INotificationService notificationService,
        IPermissionService permissionService,
        ISettingService settingService,
        IStoreContext storeContext,
        Services.IFlipbookConverter flipbookConverter,
        IAlbelioFileProvider fileProvider,
        Services.IPdfFlipbookLicenseService licenseService,
        IGenericAttributeService genericAttributeService,
        IProductService productService,
        System.Net.Http.IHttpClientFactory httpClientFactory,
        IStoreService storeService)
    {
        _localizationService = localizationService;
        _notificationService = notificationService;
        _permissionService = permissionService;
        _settingService = settingService;
        _storeContext = storeContext;
        _flipbookConverter = flipbookConverter;
        _fileProvider = fileProvider;
        _licenseService = licenseService;
        _genericAttributeService = genericAttributeService;
        _productService = productService;
        _httpClientFactory = httpClientFactory;
        _storeService = storeService;
    }

    /// <summary>
    /// Builds the configuration page from settings freshly loaded for the active store scope. Every
    /// POST action that renders HTML ends by calling this method, so the page always shows the
    /// state just saved, together with any notifications queued during that request.
    /// </summary>
    public async Task<IActionResult> Configure()
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        // storeScope is 0 when the admin edits settings for all stores, and a store id when one
        // store is selected.
        var settings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(storeScope);

        // First admin configure-page load per store: if we haven't asked the cloud for a
        // trial license for this store yet, request one silently and pre-fill the purchase
        // code. We only do this ONCE per store (TrialIssued flag) so a user who later wipes
        // the field intentionally doesn't automatically get a trial back injected.
        if (!settings.TrialIssued)
        {
            // Returns an empty string on any failure. In that case nothing is saved and
            // TrialIssued stays false, so the next page load tries again.
            var trialCode = await FetchTrialLicenseAsync(storeScope);
            if (!string.IsNullOrWhiteSpace(trialCode))
            {
                settings.PurchaseCode = trialCode;
                settings.TrialIssued = true;
                // The whole settings object is saved at the current scope. The cache is then
                // cleared so that later loads in this request and in others see the new purchase
                // code and flag.
                await _settingService.SaveSettingAsync(settings, storeScope);
                await _settingService.ClearCacheAsync();
            }
        }

        // Display defaults are applied only in the model, not in storage: a stored height of 0 or
        // below shows as 700, and an empty colour shows as #2c2c2c. HasFlipbook needs both a page
        // count and a ClientId, so a cleared legacy flipbook reads as absent.
        var model = new ConfigurationModel
        {
            ActiveStoreScopeConfiguration = storeScope,
            PdfFileName = settings.PdfFileName ?? string.Empty,
            TotalPages = settings.TotalPages,
            FlipbookHeight = settings.FlipbookHeight > 0 ? settings.FlipbookHeight : 700,
            FlipbookWidth   = settings.FlipbookWidth,
            FullPage        = settings.FullPage,
            BackgroundColor = !string.IsNullOrEmpty(settings.BackgroundColor) ? settings.BackgroundColor : "#2c2c2c",
            PurchaseCode    = settings.PurchaseCode ?? string.Empty,
            HasFlipbook     = settings.TotalPages > 0 && !string.IsNullOrEmpty(settings.ClientId),

            // Multi-flipbook collection
            Flipbooks            = DeserializeFlipbooks(settings.FlipbooksJson),
            NewFlipbookHeight    = 700,
            NewBackgroundColor   = "#2c2c2c",
        };

        // Widget zones (multi-select)
        model.SelectedWidgetZones = string.IsNullOrWhiteSpace(settings.WidgetZones)
            ? new List<string> { PublicWidgetZones.HomepageTop }
            : settings.WidgetZones.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(z => z.Trim()).ToList();

        // The selected zones are passed in so that custom zone names typed by the admin stay in
        // the dropdown. Without them, those names would drop out of the options on the next
        // render. The line above splits the stored value, so "a; b;;" gives ["a", "b"], and an
        // empty value gives only the homepage-top zone.
        model.AvailableWidgetZones = GetAvailableWidgetZones(model.SelectedWidgetZones);

        // Override-per-store flags
        if (storeScope > 0)
        {
            // These checks run only for a specific store. With storeScope 0 every override flag
            // keeps its default of false, because there is nothing to override.
            model.FlipbookHeight_OverrideForStore   = await _settingService.SettingExistsAsync(settings, x => x.FlipbookHeight, storeScope);
            model.FlipbookWidth_OverrideForStore     = await _settingService.SettingExistsAsync(settings, x => x.FlipbookWidth, storeScope);
            model.FullPage_OverrideForStore          = await _settingService.SettingExistsAsync(settings, x => x.FullPage, storeScope);
            model.BackgroundColor_OverrideForStore   = await _settingService.SettingExistsAsync(settings, x => x.BackgroundColor, storeScope);
            model.WidgetZones_OverrideForStore       = await _settingService.SettingExistsAsync(settings, x => x.WidgetZones, storeScope);
            model.PurchaseCode_OverrideForStore      = await _settingService.SettingExistsAsync(settings, x => x.PurchaseCode, storeScope);
            model.FlipbooksJson_OverrideForStore     = await _settingService.SettingExistsAsync(settings, x => x.FlipbooksJson, storeScope);
        }

        // License validation
        var (isValid, error, expiresUtc) = await _licenseService.ValidateAsync();
        // Result of the license check. The view uses it to show a licensed or unlicensed state,
        // the error text and the expiry time.
        model.LicenseIsValid     = isValid;
        model.LicenseError       = error;
        model.LicenseExpiresUtc  = expiresUtc;

        // Current store URL (for license verification instructions)
        var storeForUrl = await _storeService.GetStoreByIdAsync(storeScope) ?? await _storeContext.GetCurrentStoreAsync();
        // If no store exists with id storeScope (for example scope 0), the current store is used
        // instead; a null store or URL becomes an empty string.
        model.CurrentStoreUrl = storeForUrl?.Url ?? string.Empty;

        // Absolute view path, because plugin views sit outside the default MVC view locations.
        return View("~/Plugins/Widgets.PdfFlipbook/Views/Configure.cshtml", model);
    }

    /// <summary>
    /// Saves only the display fields, zones and purchase code. The legacy flipbook fields and the
    /// FlipbooksJson collection are written by their own actions and are left untouched here.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Configure(ConfigurationModel model)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(storeScope);

        // Save display settings
        settings.FlipbookHeight  = model.FlipbookHeight;
        settings.FlipbookWidth   = model.FlipbookWidth;
        settings.FullPage        = model.FullPage;
        settings.BackgroundColor = model.BackgroundColor;
        settings.PurchaseCode    = model.PurchaseCode;
        // A null selection is stored as an empty string, which the GET action reads back as the
        // homepage-top default rather than as "no zones".
        settings.WidgetZones     = model.SelectedWidgetZones != null
                                   ? string.Join(";", model.SelectedWidgetZones)
                                   : string.Empty;

        // Each field is saved together with its per-store override checkbox, which tells the
        // setting service whether this store keeps its own value for it. The final false postpones
        // cache clearing to the single ClearCacheAsync call after all six saves.
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.FlipbookHeight,   model.FlipbookHeight_OverrideForStore,   storeScope, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.FlipbookWidth,    model.FlipbookWidth_OverrideForStore,    storeScope, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.FullPage,          model.FullPage_OverrideForStore,          storeScope, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.BackgroundColor,  model.BackgroundColor_OverrideForStore,  storeScope, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.WidgetZones,      model.WidgetZones_OverrideForStore,      storeScope, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.PurchaseCode,     model.PurchaseCode_OverrideForStore,     storeScope, false);

        // Without this, the Configure() call below could render stale cached values.
        await _settingService.ClearCacheAsync();
        _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));

        // Calls the GET action directly instead of redirecting, so the response to the POST is the
        // rendered page itself.
        return await Configure();
    }

    /// <summary>
    /// Replaces the single legacy flipbook. The file must be non-empty and have a .pdf extension;
    /// only the name is checked, and contents that fail to convert end in the error branch.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> UploadPdf(IFormFile pdfFile)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        // Validation failures add an error notification and re-render the page; nothing is written
        // to disk or settings.
        if (pdfFile == null || pdfFile.Length == 0)
        {
            _notificationService.ErrorNotification("Please select a PDF file to upload.");
            return await Configure();
        }

        if (!pdfFile.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
        {
            _notificationService.ErrorNotification("Only PDF files are allowed.");
            return await Configure();
        }

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(storeScope);

        // Generate a new client ID if none exists
        if (string.IsNullOrEmpty(settings.ClientId))
            settings.ClientId = Guid.NewGuid().ToString();

        // An existing ClientId is reused, so a re-upload converts into the same client folder. A
        // newly generated id is only saved after a successful conversion, so a failed first upload
        // will try again with a fresh id.
        var clientId = Guid.Parse(settings.ClientId);
        var baseOutputPath = _fileProvider.MapPath("~/Plugins/Widgets.PdfFlipbook/flipbook-data");

        try
        {
            using var stream = pdfFile.OpenReadStream();
            // 150 DPI and JPEG quality 85 with covers excluded. The same options are used by
            // AddFlipbook and AddProductFlipbook.
            var result = await _flipbookConverter.ConvertAsync(stream, clientId, baseOutputPath, options: new FlipbookOptions
            {
                PageDpi = 150,
                JpegQuality = 85,
                IncludeCovers = false
            });

            // The converter can fail without throwing; its message is placed into the localized
            // "{0}" error template.
            if (!result.Success)
            {
                _notificationService.ErrorNotification(
                    string.Format(await _localizationService.GetResourceAsync(
                        "Plugins.Widgets.PdfFlipbook.Upload.Error"), result.ErrorMessage));
                return await Configure();
            }

            // Records the version folder the converter returned, plus the page count and the
            // original file name shown as "Current PDF".
            settings.BookVersion  = result.BookVersionFolder;
            settings.TotalPages   = result.TotalPages;
            settings.PdfFileName  = pdfFile.FileName;

            // These fields are saved with store id 0, so the legacy flipbook is shared by every
            // store whatever scope the admin is editing. The false flag defers cache clearing to
            // the next line.
            await _settingService.SaveSettingAsync(settings, x => x.ClientId, 0, false);
            await _settingService.SaveSettingAsync(settings, x => x.BookVersion, 0, false);
            await _settingService.SaveSettingAsync(settings, x => x.TotalPages, 0, false);
            await _settingService.SaveSettingAsync(settings, x => x.PdfFileName, 0, false);
            await _settingService.ClearCacheAsync();

            // The localized success template has a {0} placeholder that receives the page count,
            // for example "(12 pages)".
            _notificationService.SuccessNotification(
                string.Format(await _localizationService.GetResourceAsync(
                    "Plugins.Widgets.PdfFlipbook.Upload.Success"), result.TotalPages));
        }
        catch (Exception ex)
        {
            // Exceptions from opening the stream, converting or saving are turned into a
            // notification, and the page is still rendered below.
            _notificationService.ErrorNotification(
                string.Format(await _localizationService.GetResourceAsync(
                    "Plugins.Widgets.PdfFlipbook.Upload.Error"), ex.Message));
        }

        return await Configure();
    }

    /// <summary>
    /// Writes the plugin's English resource strings through AddOrUpdateLocaleResourceAsync, meant
    /// to be called by script. It answers with JSON instead of the page. The Upload.Success and
    /// Upload.Error entries keep their {0} placeholder because UploadPdf fills them with
    /// string.Format.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> InitializeLocaleResources()
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var resources = new Dictionary<string, string>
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
            ["Plugins.Widgets.PdfFlipbook.License.Valid"] = "? Licensed",
            ["Plugins.Widgets.PdfFlipbook.License.Invalid"] = "? Unlicensed",

            // Flipbook collection
            ["Plugins.Widgets.PdfFlipbook.Flipbooks"] = "Flipbook Collection",
            ["Plugins.Widgets.PdfFlipbook.Flipbooks.NoFlipbooks"] = "No flipbooks have been added to the collection yet.",
            ["Plugins.Widgets.PdfFlipbook.Flipbooks.Delete"] = "Delete",
            ["Plugins.Widgets.PdfFlipbook.AddFlipbook"] = "Add Flipbook",
            ["Plugins.Widgets.PdfFlipbook.NewFlipbook"] = "New Flipbook",
            ["Plugins.Widgets.PdfFlipbook.Title"] = "Title",
            ["Plugins.Widgets.PdfFlipbook.Title.Hint"] = "Optional title for this flipbook.",

            // Product-level flipbooks
            ["Plugins.Widgets.PdfFlipbook.ProductFlipbook"] = "Product Flipbook",
            ["Plugins.Widgets.PdfFlipbook.ProductFlipbook.WidgetZone"] = "Display position",
            ["Plugins.Widgets.PdfFlipbook.ProductFlipbook.WidgetZone.Hint"] = "Select where the flipbook should appear on the product page.",
            ["Plugins.Widgets.PdfFlipbook.ProductFlipbook.Remove"] = "Remove flipbook",
        };

        await _localizationService.AddOrUpdateLocaleResourceAsync(resources);
        return Json(new { success = true });
    }

    /// <summary>
    /// Clears the legacy single flipbook: deletes its data folder and resets its settings fields
    /// both for store 0 and, when a store is selected, for that store.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> DeleteLegacyFlipbook()
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(storeScope);

        // Delete the flipbook data folder
        if (!string.IsNullOrEmpty(settings.ClientId))
        {
            // The folder is named by ClientId, matching the GUID that UploadPdf passed to the
            // converter.
            var dataPath = _fileProvider.MapPath($"~/Plugins/Widgets.PdfFlipbook/flipbook-data/{settings.ClientId}");
            if (_fileProvider.DirectoryExists(dataPath))
            {
                // Errors while deleting the folder are ignored, so the settings are reset even
                // when files cannot be removed.
                try { _fileProvider.DeleteDirectory(dataPath); } catch { }
            }
        }

        // BookNumber goes back to 1, the same value new collection and product entries start with.
        settings.ClientId = null;
        settings.BookVersion = null;
        settings.TotalPages = 0;
        settings.PdfFileName = null;
        settings.BookNumber = 1;
        // The reset values are written to store 0, where UploadPdf saves these fields.
        await _settingService.SaveSettingAsync(settings, x => x.ClientId, 0, false);
        await _settingService.SaveSettingAsync(settings, x => x.BookVersion, 0, false);
        await _settingService.SaveSettingAsync(settings, x => x.TotalPages, 0, false);
        await _settingService.SaveSettingAsync(settings, x => x.PdfFileName, 0, false);
        await _settingService.SaveSettingAsync(settings, x => x.BookNumber, 0, false);
        // For a selected store, false is passed as the override flag for each field, so the store
        // does not keep its own copy of these fields and uses the values just reset for store 0.
        if (storeScope > 0)
        {
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.ClientId, false, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.BookVersion, false, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.TotalPages, false, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.PdfFileName, false, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.BookNumber, false, storeScope, false);
        }
        await _settingService.ClearCacheAsync();

        _notificationService.SuccessNotification("Legacy flipbook deleted.");
        // The success notification is queued even though the reply is JSON; the caller receives
        // only the success flag.
        return Json(new { success = true });
    }

    /// <summary>
    /// Reads the store-level collection. Null, blank, the JSON literal null or malformed JSON all
    /// give an empty list, and a later save then starts from that empty list. Property names are
    /// matched with the serializer's default case-sensitive rules, unlike the product reader below.
    /// </summary>
    private IList<FlipbookItem> DeserializeFlipbooks(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return new List<FlipbookItem>();
        try
        {
            return JsonSerializer.Deserialize<List<FlipbookItem>>(json) ?? new List<FlipbookItem>();
        }
        catch
        {
            return new List<FlipbookItem>();
        }
    }

    /// <summary>
    /// A null list is written as "[]". Output uses the serializer's default naming, which
    /// DeserializeFlipbooks reads back.
    /// </summary>
    private string SerializeFlipbooks(IList<FlipbookItem> flipbooks)
    {
        return JsonSerializer.Serialize(flipbooks ?? new List<FlipbookItem>());
    }

    /// <summary>
    /// Converts a PDF into a new entry appended to the store-level FlipbooksJson collection. Each
    /// entry gets its own fresh GUID, so entries never share a data folder.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> AddFlipbook(IFormFile pdfFile, string widgetZone, int flipbookHeight, int flipbookWidth, bool fullPage, string backgroundColor, string title, int marginTop, int marginRight, int marginBottom, int marginLeft)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        if (pdfFile == null || pdfFile.Length == 0)
        {
            _notificationService.ErrorNotification("Please select a PDF file.");
            return await Configure();
        }

        if (!pdfFile.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
        {
            _notificationService.ErrorNotification("Only PDF files are allowed.");
            return await Configure();
        }

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(storeScope);

        // Kept as a string because FlipbookItem stores ClientId as text; it is parsed back to a
        // Guid for the converter.
        var clientId = Guid.NewGuid().ToString();
        var baseOutputPath = _fileProvider.MapPath("~/Plugins/Widgets.PdfFlipbook/flipbook-data");

        try
        {
            using var stream = pdfFile.OpenReadStream();
            var result = await _flipbookConverter.ConvertAsync(stream, Guid.Parse(clientId), baseOutputPath, options: new FlipbookOptions
            {
                PageDpi = 150,
                JpegQuality = 85,
                IncludeCovers = false
            });

            if (!result.Success)
            {
                _notificationService.ErrorNotification("Error converting PDF: " + result.ErrorMessage);
                return await Configure();
            }

            // The collection is read only after a successful conversion. A failed conversion
            // therefore leaves the stored list unchanged, though the converter may already have
            // written output for the unused GUID.
            var flipbooks = DeserializeFlipbooks(settings.FlipbooksJson);
            // Appended at the end: the position in this list is the index that DeleteFlipbook and
            // UpdateFlipbook receive. Height and colour get the same defaults as the page model,
            // so a height of 0 is stored as 700.
            flipbooks.Add(new FlipbookItem
            {
                ClientId = clientId,
                BookVersion = result.BookVersionFolder,
                TotalPages = result.TotalPages,
                PdfFileName = pdfFile.FileName,
                BookNumber = 1,
                WidgetZone = widgetZone?.Trim(),
                FlipbookHeight = flipbookHeight > 0 ? flipbookHeight : 700,
                FlipbookWidth = flipbookWidth,
                FullPage = fullPage,
                BackgroundColor = !string.IsNullOrEmpty(backgroundColor) ? backgroundColor : "#2c2c2c",
                Title = title?.Trim(),
            MarginTop    = marginTop,
            MarginRight  = marginRight,
            MarginBottom = marginBottom,
            MarginLeft   = marginLeft
            });

            // The override flag is storeScope > 0. When a store is selected, the updated list is
            // saved as that store's own FlipbooksJson; with scope 0 it goes to the shared value.
            settings.FlipbooksJson = SerializeFlipbooks(flipbooks);
            await _settingService.SaveSettingOverridablePerStoreAsync<PdfFlipbookSettings, string>(
                settings, x => x.FlipbooksJson, storeScope > 0, storeScope, false);
            await _settingService.ClearCacheAsync();
            // The message embeds the page count directly and is not localized, unlike UploadPdf.
            _notificationService.SuccessNotification($"Flipbook added ({result.TotalPages} pages).");
        }
        catch (Exception ex)
        {
            // Any exception is shown as "Error: " plus its message, and the stored list stays as
            // it was.
            _notificationService.ErrorNotification("Error: " + ex.Message);
        }

        return await Configure();
    }

    /// <summary>
    /// Removes the collection entry at the given zero-based position. An out-of-range index does
    /// nothing and shows no message, only the page.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> DeleteFlipbook(int index)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(storeScope);
        var flipbooks = DeserializeFlipbooks(settings.FlipbooksJson);

        if (index >= 0 && index < flipbooks.Count)
        {
            var item = flipbooks[index];
            if (!string.IsNullOrEmpty(item.ClientId))
            {
                var dataPath = _fileProvider.MapPath($"~/Plugins/Widgets.PdfFlipbook/flipbook-data/{item.ClientId}");
                // Folder deletion errors are swallowed, so the entry is removed from the list even
                // if its files remain.
                if (_fileProvider.DirectoryExists(dataPath))
                    try { _fileProvider.DeleteDirectory(dataPath); } catch { }
            }
            flipbooks.RemoveAt(index);
            settings.FlipbooksJson = SerializeFlipbooks(flipbooks);
            // hasOwnList is true only when the selected store already has its own FlipbooksJson.
            // Otherwise the list is written back to store 0. For example, with scope 3 and no
            // override, the shared list loses the entry, which affects every store that uses the
            // shared list.
            var hasOwnList = storeScope > 0 && await _settingService.SettingExistsAsync(settings, x => x.FlipbooksJson, storeScope);
            await _settingService.SaveSettingOverridablePerStoreAsync<PdfFlipbookSettings, string>(
                settings, x => x.FlipbooksJson, hasOwnList, hasOwnList ? storeScope : 0, false);
            await _settingService.ClearCacheAsync();
            _notificationService.SuccessNotification("Flipbook removed.");
        }

        return await Configure();
    }

    /// <summary>
    /// Edits the display fields of one collection entry in place. ClientId, BookVersion,
    /// TotalPages, PdfFileName and BookNumber are kept, so the converted images stay linked. An
    /// out-of-range index changes nothing.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> UpdateFlipbook(int index, string widgetZone, int flipbookHeight, int flipbookWidth, bool fullPage, string backgroundColor, string title, int marginTop, int marginRight, int marginBottom, int marginLeft)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(storeScope);
        var flipbooks = DeserializeFlipbooks(settings.FlipbooksJson);

        if (index >= 0 && index < flipbooks.Count)
        {
            flipbooks[index].WidgetZone = widgetZone?.Trim();
            // Applies the same defaults as AddFlipbook: a height of 0 or below becomes 700, and an
            // empty colour becomes #2c2c2c.
            flipbooks[index].FlipbookHeight = flipbookHeight > 0 ? flipbookHeight : 700;
            flipbooks[index].FlipbookWidth = flipbookWidth;
            flipbooks[index].FullPage = fullPage;
            flipbooks[index].BackgroundColor = !string.IsNullOrEmpty(backgroundColor) ? backgroundColor : "#2c2c2c";
            flipbooks[index].Title = title?.Trim();
            flipbooks[index].MarginTop    = marginTop;
            flipbooks[index].MarginRight  = marginRight;
            flipbooks[index].MarginBottom = marginBottom;
            flipbooks[index].MarginLeft   = marginLeft;

            settings.FlipbooksJson = SerializeFlipbooks(flipbooks);
            // Same rule as in DeleteFlipbook: save at the store only if it already has its own
            // list, otherwise update the shared value at store 0.
            var hasOwnList = storeScope > 0 && await _settingService.SettingExistsAsync(settings, x => x.FlipbooksJson, storeScope);
            await _settingService.SaveSettingOverridablePerStoreAsync<PdfFlipbookSettings, string>(
                settings, x => x.FlipbooksJson, hasOwnList, hasOwnList ? storeScope : 0, false);
            await _settingService.ClearCacheAsync();
            _notificationService.SuccessNotification("Flipbook updated.");
        }

        return await Configure();
    }

    #region Product-level flipbooks

    /// <summary>
    /// Adds a flipbook to one product's list, stored in the product's generic attribute, so it does
    /// not depend on store scope. Every outcome, including access denied and validation errors, is
    /// returned as JSON with success and message.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> AddProductFlipbook(int productId, IFormFile pdfFile, string widgetZone, int flipbookHeight, int flipbookWidth, bool fullPage, string backgroundColor, int marginTop, int marginRight, int marginBottom, int marginLeft)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return Json(new { success = false, message = "Access denied." });

        // An unknown product id is rejected before the upload is checked or converted.
        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Json(new { success = false, message = "Product not found." });

        if (pdfFile == null || pdfFile.Length == 0)
            return Json(new { success = false, message = "Please select a PDF file." });

        if (!pdfFile.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            return Json(new { success = false, message = "Only PDF files are allowed." });

        // A fresh GUID per product flipbook, giving each its own data folder just like collection
        // entries.
        var clientId = Guid.NewGuid().ToString();
        var baseOutputPath = _fileProvider.MapPath("~/Plugins/Widgets.PdfFlipbook/flipbook-data");

        try
        {
            using var stream = pdfFile.OpenReadStream();
            var result = await _flipbookConverter.ConvertAsync(stream, Guid.Parse(clientId), baseOutputPath, options: new FlipbookOptions
            {
                PageDpi = 150,
                JpegQuality = 85,
                IncludeCovers = false
            });

            // A failed conversion returns before the product list is read or changed.
            if (!result.Success)
                return Json(new { success = false, message = "Error converting PDF: " + result.ErrorMessage });

            var flipbooks = await GetProductFlipbooksAsync(product);
            // Appended at the end, so its index is the list position used by DeleteProductFlipbook
            // and UpdateProductFlipbook. Product entries have no Title; the other defaults match
            // the store-level collection.
            flipbooks.Add(new FlipbookItem
            {
                ClientId = clientId,
                BookVersion = result.BookVersionFolder,
                TotalPages = result.TotalPages,
                PdfFileName = pdfFile.FileName,
                BookNumber = 1,
                WidgetZone = widgetZone?.Trim(),
                FlipbookHeight = flipbookHeight > 0 ? flipbookHeight : 700,
                FlipbookWidth = flipbookWidth,
                FullPage = fullPage,
                BackgroundColor = !string.IsNullOrEmpty(backgroundColor) ? backgroundColor : "#2c2c2c",
            MarginTop    = marginTop,
            MarginRight  = marginRight,
            MarginBottom = marginBottom,
            MarginLeft   = marginLeft
            });
            // Rewrites the whole serialized list, including the new entry.
            await SaveProductFlipbooksAsync(product, flipbooks);
            return Json(new { success = true, message = $"Flipbook added to product ({result.TotalPages} pages)." });
        }
        catch (Exception ex)
        {
            // Exceptions are reported in the JSON message rather than through notifications.
            return Json(new { success = false, message = "Error: " + ex.Message });
        }
    }

    /// <summary>
    /// Removes one product flipbook and its data folder. Unlike the store-level delete, an
    /// out-of-range index is reported as an error in the JSON reply.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> DeleteProductFlipbook(int productId, int index)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return Json(new { success = false, message = "Access denied." });

        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Json(new { success = false, message = "Product not found." });

        var flipbooks = await GetProductFlipbooksAsync(product);
        if (index < 0 || index >= flipbooks.Count)
            return Json(new { success = false, message = "Invalid index." });

        var item = flipbooks[index];
        if (!string.IsNullOrEmpty(item.ClientId))
        {
            var dataPath = _fileProvider.MapPath($"~/Plugins/Widgets.PdfFlipbook/flipbook-data/{item.ClientId}");
            // As in the other deletes, a folder that cannot be removed does not stop the entry
            // from being dropped.
            if (_fileProvider.DirectoryExists(dataPath))
                try { _fileProvider.DeleteDirectory(dataPath); } catch { }
        }
        flipbooks.RemoveAt(index);
        // When the last entry goes, null is saved instead of an empty JSON array, so the product
        // keeps no flipbook data at all.
        if (flipbooks.Any())
            await SaveProductFlipbooksAsync(product, flipbooks);
        else
            await _genericAttributeService.SaveAttributeAsync<string>(product, "FlipbookPluginData", null);

        return Json(new { success = true, message = "Flipbook removed from product." });
    }

    /// <summary>
    /// Changes display fields and margins of one product entry, keeping its converted files and
    /// metadata. Title is not touched because product entries do not use it.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> UpdateProductFlipbook(int productId, int index, string widgetZone, int flipbookHeight, int flipbookWidth, bool fullPage, string backgroundColor, int marginTop, int marginRight, int marginBottom, int marginLeft)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return Json(new { success = false, message = "Access denied." });

        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Json(new { success = false, message = "Product not found." });

        var flipbooks = await GetProductFlipbooksAsync(product);
        if (index < 0 || index >= flipbooks.Count)
            return Json(new { success = false, message = "Invalid index." });

        flipbooks[index].WidgetZone = widgetZone?.Trim();
        // Height of 0 or below becomes 700 and an empty colour becomes #2c2c2c, matching the other
        // add and update paths.
        flipbooks[index].FlipbookHeight = flipbookHeight > 0 ? flipbookHeight : 700;
        flipbooks[index].FlipbookWidth = flipbookWidth;
        flipbooks[index].FullPage = fullPage;
        flipbooks[index].BackgroundColor = !string.IsNullOrEmpty(backgroundColor) ? backgroundColor : "#2c2c2c";
        flipbooks[index].MarginTop    = marginTop;
        flipbooks[index].MarginRight  = marginRight;
        flipbooks[index].MarginBottom = marginBottom;
        flipbooks[index].MarginLeft   = marginLeft;
        await SaveProductFlipbooksAsync(product, flipbooks);
        return Json(new { success = true, message = "Product flipbook updated." });
    }

    /// <summary>
    /// Reads the product's list from the "FlipbookPluginData" attribute. Property names are matched
    /// case-insensitively, so JSON written with either casing loads. A missing, blank, null or
    /// malformed value gives an empty list.
    /// </summary>
    private async Task<IList<FlipbookItem>> GetProductFlipbooksAsync(Albelio.Core.Domain.Catalog.Product product)
    {
        var json = await _genericAttributeService.GetAttributeAsync<string>(product, "FlipbookPluginData");
        if (string.IsNullOrWhiteSpace(json))
            return new List<FlipbookItem>();
        try { return JsonSerializer.Deserialize<List<FlipbookItem>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? new List<FlipbookItem>(); }
        catch { return new List<FlipbookItem>(); }
    }

    /// <summary>
    /// Serializes with default options; GetProductFlipbooksAsync reads this back. Both methods must
    /// keep using the same attribute key.
    /// </summary>
    private async Task SaveProductFlipbooksAsync(Albelio.Core.Domain.Catalog.Product product, IList<FlipbookItem> flipbooks)
    {
        var json = JsonSerializer.Serialize(flipbooks);
        await _genericAttributeService.SaveAttributeAsync<string>(product, "FlipbookPluginData", json);
    }

    /// <summary>
    /// Builds the zone dropdown from every public static string property on PublicWidgetZones, read
    /// by reflection, plus any non-empty selected zones. The SortedSet removes duplicates and
    /// orders names with the default string comparer, so a custom "my_zone" already among the
    /// standard values appears once.
    /// </summary>
    private IList<SelectListItem> GetAvailableWidgetZones(IList<string> selectedZones = null)
    {
        var stored = typeof(PublicWidgetZones)
            .GetProperties(BindingFlags.Public | BindingFlags.Static)
            .Where(p => p.PropertyType == typeof(string))
            .Select(p => (string)p.GetValue(null))
            .ToHashSet();

        // Add the currently-configured zones so the list shows them even if they
        // aren't part of the core AlbelioCommerce PublicWidgetZones set.
        var extra = new SortedSet<string>(stored);
        // Without this step, a custom zone saved by the admin would not be among the options and
        // would appear unselected on the next render.
        if (selectedZones != null)
        {
            foreach (var z in selectedZones.Where(z => !string.IsNullOrEmpty(z)))
                extra.Add(z);
        }

        // Text and Value are both the raw zone name, which is what the POST binds back into
        // SelectedWidgetZones.
        return extra.Select(z => new SelectListItem { Text = z, Value = z })
                    .ToList();
    }

    // ──────────────────────────────────────────────────────────────────────────
    //  Auto-request trial license from cloud
    //
    //  Called from the Configure page as long as no trial has been issued for
    //  the store yet. Once a trial code was received, the TrialIssued flag
    //  short-circuits further calls.
    //
    //  If the cloud is unreachable for any reason we simply return empty and
    //  Configure() will proceed with an unlicensed state — the admin can paste
    //  a real code when the cloud's back up.
    // ──────────────────────────────────────────────────────────────────────────
    private async System.Threading.Tasks.Task<string> FetchTrialLicenseAsync(int storeId)
    {
        // The request carries the current store's URL, taken from the store context, together with
        // plugin identification in the query string.
        try
        {
            var store = await _storeContext.GetCurrentStoreAsync();
            var storeUrl   = store?.Url ?? string.Empty;
            var albelioVersion = "4.90";

            // ParseQueryString on an empty string gives a collection whose ToString yields
            // URL-encoded name=value pairs, so the store URL is escaped when it is placed in the
            // request URL.
            var query = System.Web.HttpUtility.ParseQueryString(string.Empty);
            query["plugin"]      = "Widgets.PdfFlipbook";
            query["storeUrl"]    = storeUrl;
            query["albelioVersion"]  = albelioVersion;
            query["secret"]      = "YOUR_TRIAL_SECRET";

            var requestUrl = $"https://shop.licensing.example/api/calculate-license/trial?{query}";

            // The 10-second timeout keeps the admin page from waiting long when the service does
            // not answer.
            var client = _httpClientFactory.CreateClient("PdfFlipbookTrial");
            client.Timeout = TimeSpan.FromSeconds(10);

            var response = await client.GetAsync(requestUrl);
            // A non-success status counts the same as an unreachable service: no code, and the
            // flag stays unset so a later page load tries again.
            if (!response.IsSuccessStatusCode)
                return string.Empty;

            var json = await response.Content.ReadAsStringAsync();
            using var doc = JsonDocument.Parse(json);
            // Expects a JSON object with a string "licenseKey". A missing property, a non-object
            // root or invalid JSON ends with an empty result, either here or through the catch
            // below.
            if (doc.RootElement.TryGetProperty("licenseKey", out var keyEl))
                return keyEl.GetString() ?? string.Empty;
        }
        catch
        {
            // Silent: cloud unreachable is not a fatal error for plugin loading.
        }
        // Empty result: Configure() then saves nothing and leaves TrialIssued false.
        return string.Empty;
    }

    #endregion
}

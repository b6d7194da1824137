/*
 * Lets store administrators upload zipped HTML bundles, unpack them under a contentpacks folder
 * and place them in widget zones, either for the whole store or attached to one product.
 * Store-wide packs are kept as a JSON array in the PacksJson setting, and product packs as a JSON
 * array in the product's ContentPackPluginData generic attribute; both lists are addressed by list
 * position, and new packs go to the front. Every upload passes through ExtractZipAsync, whose
 * returned public path becomes ContentPath, and DeleteContentPackFolder maps that path back to the
 * folder it removes on delete or replace. Admin form actions finish by re-running the GET
 * Configure, which reloads settings, may fetch a trial license and re-validates the license;
 * product actions answer with JSON.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.ContentPack.Models;
using Albelio.Plugin.Widgets.ContentPack.Services;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Infrastructure;
using Albelio.Web.Framework.Mvc.Filters;
using Albelio.Web.Framework.Mvc.ModelBinding;
using System.IO.Compression;
using System.Net.Http.Headers;
using System.Web;

namespace Albelio.Plugin.Widgets.ContentPack.Controllers;

/// <summary>
/// Admin-only area with antiforgery validation on posts; each action also checks the manage-widgets
/// permission itself and returns an access-denied view or JSON error when it fails.
/// </summary>
[AuthorizeAdmin]
[Area(AreaNames.ADMIN)]
[AutoValidateAntiforgeryToken]
public class WidgetsContentPackController : BasePluginController
{
    private readonly ILocalizationService _localizationService;
    private readonly INotificationService _notificationService;
    private readonly IPermissionService _permissionService;
    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;
    /// <summary>
    /// Reports whether the current license is valid, why not, and when it expires; the result only
    /// feeds the configuration view model.
    /// </summary>
    private readonly IContentPackLicenseService _licenseService;
    /// <summary>
    /// Holds the per-product pack list under the ContentPackPluginData key.
    /// </summary>
    private readonly IGenericAttributeService _genericAttributeService;
    private readonly IProductService _productService;
    /// <summary>
    /// Resolves and manages the physical contentpacks folders that uploaded zips are unpacked into.
    /// </summary>
    private readonly IAlbelioFileProvider _fileProvider;
    /// <summary>
    /// Supplies the named client used to request a trial license.
    /// </summary>
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IStoreService _storeService;

    public WidgetsContentPackController(
        ILocalizationService localizationService,
        INotificationService notificationService,
        IPermissionService permissionService,
        ISettingService settingService,
        IStoreContext storeContext,
        IContentPackLicenseService licenseService,
        IGenericAttributeService genericAttributeService,
        Albelio.Services.Catalog.IProductService productService,
        IAlbelioFileProvider fileProvider,
        IHttpClientFactory httpClientFactory,
        IStoreService storeService)
    {
        _localizationService = localizationService;
        _notificationService = notificationService;
        _permissionService = permissionService;
        _settingService = settingService;
        _storeContext = storeContext;
        _licenseService = licenseService;
        _genericAttributeService = genericAttributeService;
        _productService = productService;
        _fileProvider = fileProvider;
        _httpClientFactory = httpClientFactory;
        _storeService = storeService;
    }

    #region JSON helpers

    /// <summary>
    /// Reads the store-wide pack list; null, whitespace, the JSON literal null and malformed JSON
    /// all yield an empty list, so callers can always index and insert without null checks.
    /// Property names are matched case-sensitively here, unlike GetProductPacksAsync.
    /// </summary>
    private IList<ContentPackItem> DeserializePacks(string? json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return new List<ContentPackItem>();
        try
        {
            return JsonSerializer.Deserialize<List<ContentPackItem>>(json) ?? new List<ContentPackItem>();
        }
        catch
        {
            return new List<ContentPackItem>();
        }
    }

    /// <summary>
    /// A null list is written as an empty JSON array, so PacksJson never holds the literal null
    /// after a save.
    /// </summary>
    private string SerializePacks(IList<ContentPackItem>? packs)
    {
        return JsonSerializer.Serialize(packs ?? new List<ContentPackItem>());
    }

    #endregion

    #region Widget zone list

    /// <summary>
    /// Builds the widget zone dropdown by reflecting over every public static string property of
    /// PublicWidgetZones and reading its value. The hash set drops zones that share a value, and
    /// the sorted set orders them with the default string comparer, so the list is stable between
    /// requests.
    /// </summary>
    private IList<SelectListItem> GetAvailableWidgetZones()
    {
        var zones = typeof(PublicWidgetZones)
            .GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(p => p.PropertyType == typeof(string))
            .Select(p => (string)p.GetValue(null)!)
            .ToHashSet();

        return new SortedSet<string>(zones)
            .Select(z => new SelectListItem { Text = z, Value = z })
            .ToList();
    }

    #endregion

    #region Zip helpers

    /// <summary>
    /// Checks, unpacks and locates a single uploaded bundle, returning either the public URL path
    /// of the folder holding index.html or a user-facing error. A fresh folder named by a GUID is
    /// created per upload, so packs never share or overwrite each other's files; on every failure
    /// after that folder exists it is deleted again.
    /// </summary>
    private async Task<(bool success, string? contentPath, string? error)> ExtractZipAsync(
        IFormFile zipFile, int maxSizeMB)
    {
        // Covers a null form file as well, which is why callers can pass the file with the
        // null-forgiving operator.
        if (zipFile == null || zipFile.Length == 0)
            return (false, null, "No file selected.");

        var ext = Path.GetExtension(zipFile.FileName).ToLowerInvariant();
        if (ext != ".zip")
            return (false, null, "Only .zip files are allowed.");

        // Long arithmetic keeps large limits from overflowing int; 200 MB gives 200 × 1024 × 1024
        // = 209,715,200 bytes.
        var maxBytes = maxSizeMB * 1024L * 1024L;
        if (zipFile.Length > maxBytes)
            return (false, null, $"File exceeds the maximum upload size of {maxSizeMB} MB.");

        var folderName = Guid.NewGuid().ToString("N");
        var extractDir = _fileProvider.GetAbsolutePath("contentpacks", folderName);
        _fileProvider.CreateDirectory(extractDir);

        try
        {
            using var stream = zipFile.OpenReadStream();
            using var archive = new ZipArchive(stream, ZipArchiveMode.Read);

            // Requires an index.html anywhere in the archive, compared by file name without case;
            // entries under a __MACOSX resource-fork folder are ignored so their copies of
            // index.html do not count.
            var hasIndex = archive.Entries.Any(e =>
                e.Name.Equals("index.html", StringComparison.OrdinalIgnoreCase)
                && !e.FullName.Contains("__MACOSX"));
            if (!hasIndex)
            {
                DeleteDirectorySafe(extractDir);
                return (false, null, "The zip must contain an index.html file.");
            }

            // The trailing separator makes the prefix test below match only paths inside this
            // folder, so a sibling such as ".../abc123x" does not pass as being inside
            // ".../abc123".
            var extractRoot = Path.GetFullPath(extractDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            foreach (var entry in archive.Entries)
            {
                // Directory entries have an empty Name; their folders are created on demand when a
                // file inside them is written.
                if (string.IsNullOrEmpty(entry.Name)) continue;
                if (entry.FullName.Contains("__MACOSX")) continue;

                // Zip entries always use forward slashes, so they are converted to the platform
                // separator before combining.
                var destPath = _fileProvider.Combine(extractDir,
                    entry.FullName.Replace('/', Path.DirectorySeparatorChar));
                // Entries whose resolved full path lands outside the extraction folder, for
                // example through ".." segments, are skipped rather than written.
                if (!Path.GetFullPath(destPath).StartsWith(extractRoot, StringComparison.OrdinalIgnoreCase))
                    continue;

                var destDir = Path.GetDirectoryName(destPath);
                if (!string.IsNullOrEmpty(destDir))
                    _fileProvider.CreateDirectory(destDir);

                // FileMode.Create overwrites an entry that appears twice in the archive, so the
                // last copy wins.
                using var entryStream = entry.Open();
                using var fileStream = new FileStream(destPath, FileMode.Create);
                await entryStream.CopyToAsync(fileStream);
            }

            // Prefers an index.html at the top of the folder and only then searches subfolders,
            // because many zip tools wrap everything in one root folder.
            var indexFiles = _fileProvider.GetFiles(extractDir, "index.html", false);
            if (indexFiles.Length == 0)
            {
                indexFiles = _fileProvider.GetFiles(extractDir, "index.html", true);
            }

            // Reached when the only index.html entries were skipped during extraction, such as
            // ones resolving outside the folder.
            if (indexFiles.Length == 0)
            {
                DeleteDirectorySafe(extractDir);
                return (false, null, "index.html not found after extraction.");
            }

            // Turns the folder of the found index.html into a URL suffix: extractDir
            // ".../contentpacks/f1" with index at ".../contentpacks/f1/site/index.html" gives
            // relativeSub "site" and contentPath "/contentpacks/f1/site/".
            var indexDir = Path.GetDirectoryName(indexFiles[0])!;
            var relativeSub = indexDir.Length > extractDir.Length
                ? indexDir[extractDir.Length..].Replace(Path.DirectorySeparatorChar, '/').Trim('/')
                : "";

            var contentPath = string.IsNullOrEmpty(relativeSub)
                ? $"/contentpacks/{folderName}/"
                : $"/contentpacks/{folderName}/{relativeSub}/";

            return (true, contentPath, null);
        }
        catch (Exception ex)
        {
            DeleteDirectorySafe(extractDir);
            return (false, null, "Error extracting zip: " + ex.Message);
        }
    }

    /// <summary>
    /// Deletion errors are swallowed so that cleanup never replaces the result or error the caller
    /// is about to return.
    /// </summary>
    private void DeleteDirectorySafe(string path)
    {
        try
        {
            _fileProvider.DeleteDirectory(path);
        }
        catch { }
    }

    /// <summary>
    /// Maps a stored ContentPath back to its upload folder: "/contentpacks/f1/site/" splits into
    /// ["contentpacks", "f1", "site"] and deletes the whole f1 folder, not just the subfolder.
    /// Paths that are empty or do not start with the contentpacks segment are left untouched.
    /// </summary>
    private void DeleteContentPackFolder(string? contentPath)
    {
        if (string.IsNullOrWhiteSpace(contentPath)) return;
        var segments = contentPath.Trim('/').Split('/');
        if (segments.Length >= 2 && segments[0] == "contentpacks")
        {
            var folder = segments[1];
            var dir = _fileProvider.GetAbsolutePath("contentpacks", folder);
            DeleteDirectorySafe(dir);
        }
    }

    #endregion

    #region Admin endpoints

    /// <summary>
    /// Renders the configuration page for the active store scope; every other admin action ends by
    /// calling this to show the refreshed state.
    /// </summary>
    public async Task<IActionResult> Configure()
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var s = await _settingService.LoadSettingAsync<ContentPackSettings>(storeScope);

        // The trial is requested only until one is obtained: an empty reply leaves TrialIssued
        // false, so the next page load tries again, while a received code replaces the purchase
        // code and is never fetched again for this scope.
        if (!s.TrialIssued)
        {
            var trialCode = await FetchTrialLicenseAsync(storeScope);
            if (!string.IsNullOrWhiteSpace(trialCode))
            {
                s.PurchaseCode = trialCode;
                s.TrialIssued = true;
                await _settingService.SaveSettingAsync(s, storeScope);
                // Settings are cached, so the cache is cleared to make the new code visible to the
                // license check below in this same request.
                await _settingService.ClearCacheAsync();
            }
        }

        var model = new ConfigurationModel
        {
            ActiveStoreScopeConfiguration = storeScope,
            PurchaseCode = s.PurchaseCode,
            MaxUploadSizeMB = s.MaxUploadSizeMB > 0 ? s.MaxUploadSizeMB : 200,
            Packs = DeserializePacks(s.PacksJson),
            AvailableWidgetZones = GetAvailableWidgetZones(),
            NewHeight = 500
        };

        // Override checkboxes only make sense for a specific store; scope 0 is the shared
        // configuration.
        if (storeScope > 0)
        {
            model.PurchaseCode_OverrideForStore =
                await _settingService.SettingExistsAsync(s, x => x.PurchaseCode, storeScope);
            model.PacksJson_OverrideForStore =
                await _settingService.SettingExistsAsync(s, x => x.PacksJson, storeScope);
            model.MaxUploadSizeMB_OverrideForStore =
                await _settingService.SettingExistsAsync(s, x => x.MaxUploadSizeMB, storeScope);
        }

        var (isValid, error, expires) = await _licenseService.ValidateAsync();
        model.LicenseIsValid = isValid;
        model.LicenseError = error ?? string.Empty;
        model.LicenseExpiresUtc = expires;

        // With scope 0 no store is found by id, so the URL of the store serving this request is
        // shown instead.
        var store = await _storeService.GetStoreByIdAsync(storeScope);
        store ??= await _storeContext.GetCurrentStoreAsync();
        model.CurrentStoreUrl = store?.Url ?? string.Empty;

        return View("~/Plugins/Widgets.ContentPack/Views/Configure.cshtml", model);
    }

    /// <summary>
    /// Saves only the purchase code and upload limit; the pack list is changed solely by the pack
    /// actions below.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Configure(ConfigurationModel model)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var s = await _settingService.LoadSettingAsync<ContentPackSettings>(storeScope);
        s.PurchaseCode = model.PurchaseCode;
        // Zero or negative input is stored as 200, so a limit of zero never disables uploads.
        s.MaxUploadSizeMB = model.MaxUploadSizeMB > 0 ? model.MaxUploadSizeMB : 200;

        // Each value is written for the store or removed from it according to its override
        // checkbox; the final false defers cache clearing to the single call after both saves.
        await _settingService.SaveSettingOverridablePerStoreAsync(
            s, x => x.PurchaseCode, model.PurchaseCode_OverrideForStore, storeScope, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(
            s, x => x.MaxUploadSizeMB, model.MaxUploadSizeMB_OverrideForStore, storeScope, false);

        await _settingService.ClearCacheAsync();

        _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));
        // Calls the parameterless GET overload, which reloads settings so the page shows what was
        // actually stored.
        return await Configure();
    }

    /// <summary>
    /// The request size limits are lifted for zip uploads; the configured MB limit is enforced
    /// instead inside ExtractZipAsync.
    /// </summary>
    [HttpPost]
    [DisableRequestSizeLimit]
    [RequestFormLimits(MultipartBodyLengthLimit = long.MaxValue)]
    public async Task<IActionResult> AddPack(ConfigurationModel model, IFormFile? zipFile)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        if (string.IsNullOrWhiteSpace(model.NewWidgetZone))
        {
            _notificationService.ErrorNotification("Widget zone is required.");
            return await Configure();
        }

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var s = await _settingService.LoadSettingAsync<ContentPackSettings>(storeScope);

        var maxMB = s.MaxUploadSizeMB > 0 ? s.MaxUploadSizeMB : 200;
        // A missing file reaches ExtractZipAsync as null and comes back as the "No file selected."
        // error.
        var (success, contentPath, error) = await ExtractZipAsync(zipFile!, maxMB);
        if (!success)
        {
            _notificationService.ErrorNotification(error!);
            return await Configure();
        }

        var packs = DeserializePacks(s.PacksJson);

        // New packs go to index 0, so every existing pack's index shifts by one; the indexes
        // posted to delete, update and replace refer to this order.
        packs.Insert(0, new ContentPackItem
        {
            Title = model.NewTitle?.Trim(),
            WidgetZone = model.NewWidgetZone?.Trim(),
            ContentPath = contentPath,
            FullScreen = model.NewFullScreen,
            Height = model.NewHeight > 0 ? model.NewHeight : 500,
            Width = model.NewWidth,
            MarginTop = model.NewMarginTop,
            MarginRight = model.NewMarginRight,
            MarginBottom = model.NewMarginBottom,
            MarginLeft = model.NewMarginLeft
        });

        s.PacksJson = SerializePacks(packs);
        // Passing storeScope > 0 stores the list as a store-specific value whenever a store is
        // selected, even if the store previously used the shared list that was loaded as its
        // fallback.
        await _settingService.SaveSettingOverridablePerStoreAsync(
            s, x => x.PacksJson, storeScope > 0, storeScope, false);

        await _settingService.ClearCacheAsync();

        _notificationService.SuccessNotification("Content pack added successfully.");
        return await Configure();
    }

    /// <summary>
    /// An index outside the list is ignored without a message and the page is simply re-rendered.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> DeletePack(int index)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var s = await _settingService.LoadSettingAsync<ContentPackSettings>(storeScope);
        var packs = DeserializePacks(s.PacksJson);

        if (index >= 0 && index < packs.Count)
        {
            // Removes the files before the list is saved; the folder is taken from the pack being
            // removed, so other packs keep theirs.
            DeleteContentPackFolder(packs[index].ContentPath);
            packs.RemoveAt(index);
            s.PacksJson = SerializePacks(packs);
            // The list is written back where it came from: to the store only when it already has
            // its own value, otherwise to the shared setting at scope 0.
            var overrideForStore = storeScope > 0 &&
                                   await _settingService.SettingExistsAsync(s, x => x.PacksJson, storeScope);
            await _settingService.SaveSettingOverridablePerStoreAsync(
                s, x => x.PacksJson, overrideForStore, overrideForStore ? storeScope : 0, false);
            await _settingService.ClearCacheAsync();
            _notificationService.SuccessNotification("Content pack removed.");
        }

        return await Configure();
    }

    /// <summary>
    /// Edits layout fields in place; ContentPath is kept, so the unpacked files are reused.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> UpdatePack(
        int index, string title, string? widgetZone, bool fullScreen,
        int height, int width,
        int marginTop, int marginRight, int marginBottom, int marginLeft)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var s = await _settingService.LoadSettingAsync<ContentPackSettings>(storeScope);
        var packs = DeserializePacks(s.PacksJson);

        if (index >= 0 && index < packs.Count)
        {
            packs[index].Title = title?.Trim();
            packs[index].WidgetZone = widgetZone?.Trim();
            packs[index].FullScreen = fullScreen;
            // Same 500 px fallback for a non-positive height; width and margins are stored as
            // given, with width 0 meaning full width per the locale hint.
            packs[index].Height = height > 0 ? height : 500;
            packs[index].Width = width;
            packs[index].MarginTop = marginTop;
            packs[index].MarginRight = marginRight;
            packs[index].MarginBottom = marginBottom;
            packs[index].MarginLeft = marginLeft;
            s.PacksJson = SerializePacks(packs);
            // Same rule as DeletePack: keep editing the store's own list if it has one, otherwise
            // the shared list.
            var overrideForStore = storeScope > 0 &&
                                   await _settingService.SettingExistsAsync(s, x => x.PacksJson, storeScope);
            await _settingService.SaveSettingOverridablePerStoreAsync(
                s, x => x.PacksJson, overrideForStore, overrideForStore ? storeScope : 0, false);
            await _settingService.ClearCacheAsync();
            _notificationService.SuccessNotification("Content pack updated.");
        }

        return await Configure();
    }

    [HttpPost]
    [DisableRequestSizeLimit]
    [RequestFormLimits(MultipartBodyLengthLimit = long.MaxValue)]
    public async Task<IActionResult> ReplacePack(int index, IFormFile? zipFile)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var s = await _settingService.LoadSettingAsync<ContentPackSettings>(storeScope);
        var packs = DeserializePacks(s.PacksJson);

        // The index is checked before extraction so an invalid index never leaves a new orphan
        // folder behind.
        if (index < 0 || index >= packs.Count)
            return await Configure();

        var maxMB = s.MaxUploadSizeMB > 0 ? s.MaxUploadSizeMB : 200;
        var (success, contentPath, error) = await ExtractZipAsync(zipFile!, maxMB);
        if (!success)
        {
            _notificationService.ErrorNotification(error!);
            return await Configure();
        }

        // The old folder is removed only after the new zip unpacked successfully, so a failed
        // upload leaves the pack showing its previous content.
        DeleteContentPackFolder(packs[index].ContentPath);
        packs[index].ContentPath = contentPath;

        s.PacksJson = SerializePacks(packs);
        var overrideForStore = storeScope > 0 &&
                               await _settingService.SettingExistsAsync(s, x => x.PacksJson, storeScope);
        await _settingService.SaveSettingOverridablePerStoreAsync(
            s, x => x.PacksJson, overrideForStore, overrideForStore ? storeScope : 0, false);

        await _settingService.ClearCacheAsync();

        _notificationService.SuccessNotification("Content pack zip replaced.");
        return await Configure();
    }

    #endregion

    #region Product pack endpoints

    /// <summary>
    /// Adds a pack to a single product and returns JSON for an in-page request; the upload limit
    /// still comes from the active scope's settings.
    /// </summary>
    [HttpPost]
    [DisableRequestSizeLimit]
    [RequestFormLimits(MultipartBodyLengthLimit = long.MaxValue)]
    public async Task<IActionResult> AddProductPack(
        int productId, IFormFile? zipFile,
        string widgetZone, string? title, int width, int height,
        int marginTop, int marginRight, int marginBottom, int marginLeft)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return Json(new { success = false, error = "Access denied." });

        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Json(new { success = false, error = "Product not found." });

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<ContentPackSettings>(storeScope);

        var maxMB = settings.MaxUploadSizeMB > 0 ? settings.MaxUploadSizeMB : 200;
        var (success, contentPath, error) = await ExtractZipAsync(zipFile!, maxMB);
        if (!success)
            return Json(new { success = false, error });

        var packs = await GetProductPacksAsync(product);
        // FullScreen is not set for product packs, so it keeps the ContentPackItem default.
        packs.Insert(0, new ContentPackItem
        {
            Title = title?.Trim(),
            WidgetZone = widgetZone?.Trim(),
            ContentPath = contentPath,
            Width = width,
            Height = height > 0 ? height : 500,
            MarginTop = marginTop,
            MarginRight = marginRight,
            MarginBottom = marginBottom,
            MarginLeft = marginLeft
        });

        await SaveProductPacksAsync(product, packs);
        return Json(new { success = true, message = "Content pack added to product." });
    }

    [HttpPost]
    public async Task<IActionResult> DeleteProductPack(int productId, int index)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return Json(new { success = false, error = "Access denied." });

        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Json(new { success = false, error = "Product not found." });

        var packs = await GetProductPacksAsync(product);
        if (index < 0 || index >= packs.Count)
            return Json(new { success = false, error = "Invalid index." });

        // Files are deleted before the attribute is saved, so a failing save leaves the entry
        // pointing at a deleted folder.
        DeleteContentPackFolder(packs[index].ContentPath);
        packs.RemoveAt(index);
        // When the last pack is removed, null is saved instead of an empty JSON array;
        // GetProductPacksAsync reads both as an empty list.
        if (packs.Any())
            await SaveProductPacksAsync(product, packs);
        else
            await _genericAttributeService.SaveAttributeAsync<string>(product, "ContentPackPluginData", null);
        return Json(new { success = true, message = "Content pack removed from product." });
    }

    /// <summary>
    /// Same edits as UpdatePack, minus FullScreen, applied to the product's list and saved
    /// immediately.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> UpdateProductPack(
        int productId, int index, string title, string? widgetZone,
        int width, int height,
        int marginTop, int marginRight, int marginBottom, int marginLeft)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return Json(new { success = false, error = "Access denied." });

        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Json(new { success = false, error = "Product not found." });

        var packs = await GetProductPacksAsync(product);
        if (index < 0 || index >= packs.Count)
            return Json(new { success = false, error = "Invalid index." });

        packs[index].Title = title?.Trim();
        packs[index].WidgetZone = widgetZone?.Trim();
        packs[index].Width = width;
        packs[index].Height = height > 0 ? height : 500;
        packs[index].MarginTop = marginTop;
        packs[index].MarginRight = marginRight;
        packs[index].MarginBottom = marginBottom;
        packs[index].MarginLeft = marginLeft;

        await SaveProductPacksAsync(product, packs);
        return Json(new { success = true, message = "Product content pack updated." });
    }

    [HttpPost]
    [DisableRequestSizeLimit]
    [RequestFormLimits(MultipartBodyLengthLimit = long.MaxValue)]
    public async Task<IActionResult> ReplaceProductPack(int productId, int index, IFormFile? zipFile)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return Json(new { success = false, error = "Access denied." });

        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Json(new { success = false, error = "Product not found." });

        // Index is validated before the upload is unpacked, so a bad index leaves nothing on disk.
        var packs = await GetProductPacksAsync(product);
        if (index < 0 || index >= packs.Count)
            return Json(new { success = false, error = "Invalid index." });

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<ContentPackSettings>(storeScope);

        var maxMB = settings.MaxUploadSizeMB > 0 ? settings.MaxUploadSizeMB : 200;
        var (success, contentPath, error) = await ExtractZipAsync(zipFile!, maxMB);
        if (!success)
            return Json(new { success = false, error });

        // Old folder is dropped only after the new zip extracted successfully.
        DeleteContentPackFolder(packs[index].ContentPath);
        packs[index].ContentPath = contentPath;

        await SaveProductPacksAsync(product, packs);
        return Json(new { success = true, message = "Content pack zip replaced." });
    }

    /// <summary>
    /// Reads the product's pack list; a missing, blank or unparsable attribute yields an empty
    /// list, and property names are matched without case.
    /// </summary>
    private async Task<IList<ContentPackItem>> GetProductPacksAsync(Albelio.Core.Domain.Catalog.Product product)
    {
        var json = await _genericAttributeService.GetAttributeAsync<string>(product, "ContentPackPluginData");
        if (string.IsNullOrWhiteSpace(json))
            return new List<ContentPackItem>();
        try
        {
            return JsonSerializer.Deserialize<List<ContentPackItem>>(json, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            }) ?? new List<ContentPackItem>();
        }
        catch
        {
            return new List<ContentPackItem>();
        }
    }

    /// <summary>
    /// Overwrites the whole attribute with the serialized list, so the list order and indexes are
    /// persisted exactly as passed.
    /// </summary>
    private async Task SaveProductPacksAsync(Albelio.Core.Domain.Catalog.Product product, IList<ContentPackItem> packs)
    {
        var json = JsonSerializer.Serialize(packs);
        await _genericAttributeService.SaveAttributeAsync(product, "ContentPackPluginData", json);
    }

    #endregion

    #region Locale resources

    /// <summary>
    /// Writes the plugin's English resource strings, adding missing keys and overwriting existing
    /// values, so customized texts for these keys are replaced; it responds with JSON because it is
    /// posted from the page.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> InitializeLocaleResources()
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var resources = new Dictionary<string, string>
        {
            ["Plugins.Widgets.ContentPack.Title"] = "Title",
            ["Plugins.Widgets.ContentPack.Title.Hint"] = "Optional title for this content pack.",
            ["Plugins.Widgets.ContentPack.FullScreen"] = "Full screen",
            ["Plugins.Widgets.ContentPack.FullScreen.Hint"] = "Stretches the content area to fill the entire viewport.",
            ["Plugins.Widgets.ContentPack.Height"] = "Height (px)",
            ["Plugins.Widgets.ContentPack.Height.Hint"] = "Fixed height in pixels.",
            ["Plugins.Widgets.ContentPack.Width"] = "Width (px)",
            ["Plugins.Widgets.ContentPack.Width.Hint"] = "Fixed width in pixels. Leave 0 for full width.",
            ["Plugins.Widgets.ContentPack.Margin"] = "Margin (px)",
            ["Plugins.Widgets.ContentPack.Margin.Top"] = "Top",
            ["Plugins.Widgets.ContentPack.Margin.Right"] = "Right",
            ["Plugins.Widgets.ContentPack.Margin.Bottom"] = "Bottom",
            ["Plugins.Widgets.ContentPack.Margin.Left"] = "Left",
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
            ["Plugins.Widgets.ContentPack.UploadZip.Hint"] = "Upload a .zip file containing an index.html and its assets.",
            ["Plugins.Widgets.ContentPack.MaxUploadSizeMB"] = "Max upload size (MB)",
            ["Plugins.Widgets.ContentPack.MaxUploadSizeMB.Hint"] = "Maximum allowed zip file upload size in megabytes.",
            ["Plugins.Widgets.ContentPack.ProductContentPack"] = "Product Content Pack",
            ["Plugins.Widgets.ContentPack.ProductContentPack.WidgetZone"] = "Display position",
            ["Plugins.Widgets.ContentPack.ProductContentPack.WidgetZone.Hint"] = "Select where the content pack should appear on the product page."
        };

        await _localizationService.AddOrUpdateLocaleResourceAsync(resources);

        return Json(new { success = true });
    }

    #endregion

    #region Private helpers

    /// <summary>
    /// Asks the licensing service for a trial key tied to the current store's URL. Any failure
    /// returns an empty string, as does a non-success status, a reply without a licenseKey property
    /// or a null key: timeouts, network errors and invalid JSON. Configure treats an empty string
    /// as "no trial yet".
    /// </summary>
    private async Task<string> FetchTrialLicenseAsync(int storeId)
    {
        try
        {
            var store = await _storeContext.GetCurrentStoreAsync();
            var storeUrl = store?.Url ?? string.Empty;
            var albelioVersion = "4.90";

            // An empty parsed query collection is used as a builder; its ToString produces a
            // URL-encoded query string, so a store URL with special characters stays a single
            // parameter.
            var query = HttpUtility.ParseQueryString(string.Empty);
            query["plugin"] = "Widgets.ContentPack";
            query["storeUrl"] = storeUrl;
            query["albelioVersion"] = albelioVersion;
            query["secret"] = "YOUR_TRIAL_SECRET";

            var requestUrl = $"{"https://licensing.example/api/calculate-license/trial".TrimEnd('/')}?{query}";

            var client = _httpClientFactory.CreateClient("ContentPackTrial");
            // The 10-second timeout bounds how long the configuration page can wait on this call.
            client.Timeout = TimeSpan.FromSeconds(10);
            var response = await client.GetAsync(requestUrl);
            if (!response.IsSuccessStatusCode)
                return string.Empty;

            var json = await response.Content.ReadAsStringAsync();
            using var doc = JsonDocument.Parse(json);
            // Only the licenseKey property of the JSON root is read; other properties in the reply
            // are ignored.
            if (doc.RootElement.TryGetProperty("licenseKey", out var keyEl))
                return keyEl.GetString() ?? string.Empty;
        }
        catch { }

        return string.Empty;
    }

    #endregion
}

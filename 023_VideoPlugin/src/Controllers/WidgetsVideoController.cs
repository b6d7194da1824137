/*
 * Admin controller for a video widget. It keeps one list of video entries per store scope as a
 * JSON string in VideoSettings, and a separate list per product as a product generic attribute. It
 * also handles video file uploads, seeds locale resources and fetches a trial license once. Every
 * action first checks the widgets permission. The settings actions load the settings, deserialize
 * the list, edit it by index, reserialize, save, clear the setting cache and then call the GET
 * Configure to re-render the page. The product actions return JSON instead of a view, for
 * client-side callers. New entries are inserted at the front, so index 0 is always the newest and
 * older indexes shift by one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.Video.Models;
using Albelio.Plugin.Widgets.Video.Services;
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
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Albelio.Plugin.Widgets.Video.Controllers;

/// <summary>
/// Restricted to admin users in the admin area; antiforgery tokens are validated automatically for
/// the POST actions below.
/// </summary>
[AuthorizeAdmin]
[Area(AreaNames.ADMIN)]
[AutoValidateAntiforgeryToken]
public class WidgetsVideoController : BasePluginController
{
    /// <summary>
    /// The single permission system name that every action checks before doing anything.
    /// </summary>
    private const string ManageWidgetsPermission = "Configuration.ManageWidgets";

    private readonly ILocalizationService _localizationService;
    private readonly INotificationService _notificationService;
    private readonly IPermissionService _permissionService;
    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;
    private readonly IStoreService _storeService;
    private readonly IVideoLicenseService _licenseService;
    private readonly IGenericAttributeService _genericAttributeService;
    private readonly IProductService _productService;
    /// <summary>
    /// Resolves the absolute uploads folder and builds file paths for UploadVideo.
    /// </summary>
    private readonly IAlbelioFileProvider _fileProvider;
    /// <summary>
    /// Supplies the named client used only by FetchTrialLicenseAsync.
    /// </summary>
    private readonly IHttpClientFactory _httpClientFactory;

    public WidgetsVideoController(
        ILocalizationService localizationService,
        INotificationService notificationService,
        IPermissionService permissionService,
        ISettingService settingService,
        IStoreContext storeContext,
        IStoreService storeService,
        IVideoLicenseService licenseService,
        IGenericAttributeService genericAttributeService,
        IProductService productService,
        IAlbelioFileProvider fileProvider,
        IHttpClientFactory httpClientFactory)
    {
        _localizationService = localizationService;
        _notificationService = notificationService;
        _permissionService = permissionService;
        _settingService = settingService;
        _storeContext = storeContext;
        _storeService = storeService;
        _licenseService = licenseService;
        _genericAttributeService = genericAttributeService;
        _productService = productService;
        _fileProvider = fileProvider;
        _httpClientFactory = httpClientFactory;
    }

    // --- Helpers ---

    private IList<VideoItem> DeserializeVideos(string json)
    {
        // Empty or whitespace JSON, malformed JSON and the literal JSON null all produce a fresh
        // empty list, so callers can Insert or RemoveAt on the result without null checks. Unlike
        // GetProductVideosAsync, this parse uses default case-sensitive property matching and has
        // no single-object fallback.
        if (string.IsNullOrWhiteSpace(json))
            return new List<VideoItem>();
        try
        {
            // The null-coalescing covers input that parses successfully to null, such as the text
            // "null".
            return JsonSerializer.Deserialize<List<VideoItem>>(json) ?? new List<VideoItem>();
        }
        catch { return new List<VideoItem>(); }
    }

    private string SerializeVideos(IList<VideoItem> videos)
    {
        // A null list is written as "[]", so the stored setting is always a JSON array.
        return JsonSerializer.Serialize(videos ?? new List<VideoItem>());
    }

    // --- Configure ---

    public async Task<IActionResult> Configure()
    {
        // Access is refused with the access-denied view here; the product and upload actions
        // answer with JSON instead.
        if (!await _permissionService.AuthorizeAsync(ManageWidgetsPermission))
            return AccessDeniedView();

        // The active scope decides which store's values are loaded and saved; the per-store
        // override flags below are only computed when it is above 0.
        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<VideoSettings>(storeScope);

        // Automatically load the trial license on first run
        if (!settings.TrialIssued)
        {
            // Runs on each page load while TrialIssued is false. Only a non-empty code replaces
            // PurchaseCode and sets the flag, so a failed or timed-out fetch is retried on the
            // next load.
            var trialCode = await FetchTrialLicenseAsync(storeScope);
            if (!string.IsNullOrWhiteSpace(trialCode))
            {
                settings.PurchaseCode = trialCode;
                settings.TrialIssued = true;
                await _settingService.SaveSettingAsync(settings, storeScope);
                // Clears cached settings so later reads in this request and in later requests see
                // the stored trial code.
                await _settingService.ClearCacheAsync();
            }
        }

        // A stored MaxUploadSizeMB of 0 or less is shown as 500. NewHeight pre-fills the add-video
        // form with the same 500 px default that AddVideo applies.
        var model = new ConfigurationModel
        {
            ActiveStoreScopeConfiguration = storeScope,
            PurchaseCode = settings.PurchaseCode,
            MaxUploadSizeMB = settings.MaxUploadSizeMB > 0 ? settings.MaxUploadSizeMB : 500,
            Videos = DeserializeVideos(settings.VideosJson),
            AvailableWidgetZones = GetAvailableWidgetZones(),
            NewHeight = 500
        };

        if (storeScope > 0)
        {
            // Each flag records whether the setting has a store-specific value, so the view can
            // show its override checkbox ticked.
            model.PurchaseCode_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.PurchaseCode, storeScope);
            model.VideosJson_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.VideosJson, storeScope);
            model.MaxUploadSizeMB_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.MaxUploadSizeMB, storeScope);
        }

        // License validation
        var (isValid, error, expiresUtc) = await _licenseService.ValidateAsync();
        // The error text is normalised to empty so the view never receives null.
        model.LicenseIsValid = isValid;
        model.LicenseError = error ?? string.Empty;
        model.LicenseExpiresUtc = expiresUtc;

        // A specific store scope shows that store's URL; scope 0 falls back to the current store.
        // A missing store gives an empty URL.
        var store = storeScope > 0
            ? await _storeService.GetStoreByIdAsync(storeScope)
            : await _storeContext.GetCurrentStoreAsync();
        model.CurrentStoreUrl = store?.Url ?? string.Empty;

        // Uses the full plugin view path, because the plugin's views are not in the default view
        // locations.
        return View("~/Plugins/Widgets.Video/Views/Configure.cshtml", model);
    }

    /// <summary>
    /// Saves only PurchaseCode and MaxUploadSizeMB; the video list is changed only through the
    /// AddVideo, DeleteVideo and UpdateVideo actions.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Configure(ConfigurationModel model)
    {
        if (!await _permissionService.AuthorizeAsync(ManageWidgetsPermission))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<VideoSettings>(storeScope);

        settings.PurchaseCode = model.PurchaseCode;
        // Same fallback as on display: a posted 0 or a negative value is stored as 500.
        settings.MaxUploadSizeMB = model.MaxUploadSizeMB > 0 ? model.MaxUploadSizeMB : 500;

        // Each setting is stored per store or shared according to its override checkbox on the
        // form, and the cache is cleared once after both saves.
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.PurchaseCode, model.PurchaseCode_OverrideForStore, storeScope, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.MaxUploadSizeMB, model.MaxUploadSizeMB_OverrideForStore, storeScope, false);

        await _settingService.ClearCacheAsync();
        _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));

        // Re-renders through the GET action, which rebuilds the model from stored settings and
        // re-runs the trial check and license validation.
        return await Configure();
    }

    [HttpPost]
    public async Task<IActionResult> AddVideo(ConfigurationModel model)
    {
        if (!await _permissionService.AuthorizeAsync(ManageWidgetsPermission))
            return AccessDeniedView();

        // On a validation failure the page is rebuilt from stored settings, so the values typed
        // into the new-video form are not echoed back.
        if (string.IsNullOrWhiteSpace(model.NewVideoUrl))
        {
            _notificationService.ErrorNotification("Video URL is required.");
            return await Configure();
        }

        if (string.IsNullOrWhiteSpace(model.NewWidgetZone))
        {
            _notificationService.ErrorNotification("Widget zone is required.");
            return await Configure();
        }

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<VideoSettings>(storeScope);

        var videos = DeserializeVideos(settings.VideosJson);
        // Inserting at 0 keeps the newest video first. A Height of 0 or less becomes 500, while
        // Width is stored as given, so 0 is kept.
        videos.Insert(0, new VideoItem
        {
            VideoUrl = model.NewVideoUrl?.Trim(),
            Title = model.NewTitle?.Trim(),
            WidgetZone = model.NewWidgetZone?.Trim(),
            FullScreen = model.NewFullScreen,
            Height = model.NewHeight > 0 ? model.NewHeight : 500,
            Width = model.NewWidth,
            Autoplay = model.NewAutoplay,
            Muted = model.NewMuted,
            Loop = model.NewLoop,
            MarginTop = model.NewMarginTop,
            MarginRight = model.NewMarginRight,
            MarginBottom = model.NewMarginBottom,
            MarginLeft = model.NewMarginLeft
        });

        settings.VideosJson = SerializeVideos(videos);

        // The override flag is derived from the scope itself: with scope 2 the list is saved for
        // store 2 only, and with scope 0 it is saved as the shared value. This differs from POST
        // Configure, which uses the form's checkboxes.
        await _settingService.SaveSettingOverridablePerStoreAsync(
            settings,
            x => x.VideosJson,
            storeScope > 0,
            storeScope,
            false);

        await _settingService.ClearCacheAsync();

        _notificationService.SuccessNotification("Video added successfully.");
        return await Configure();
    }

    [HttpPost]
    public async Task<IActionResult> DeleteVideo(int index)
    {
        if (!await _permissionService.AuthorizeAsync(ManageWidgetsPermission))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<VideoSettings>(storeScope);

        var videos = DeserializeVideos(settings.VideosJson);
        // An out-of-range index changes nothing and shows no message; the page is simply
        // re-rendered.
        if (index >= 0 && index < videos.Count)
        {
            videos.RemoveAt(index);
            settings.VideosJson = SerializeVideos(videos);

            await _settingService.SaveSettingOverridablePerStoreAsync(
                settings,
                x => x.VideosJson,
                storeScope > 0,
                storeScope,
                false);

            await _settingService.ClearCacheAsync();

            _notificationService.SuccessNotification("Video removed.");
        }

        return await Configure();
    }

    [HttpPost]
    public async Task<IActionResult> UpdateVideo(
        int index, string videoUrl, string title, string widgetZone,
        bool fullScreen, int height, int width, bool autoplay, bool muted, bool loop,
        int marginTop, int marginRight, int marginBottom, int marginLeft)
    {
        if (!await _permissionService.AuthorizeAsync(ManageWidgetsPermission))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<VideoSettings>(storeScope);

        var videos = DeserializeVideos(settings.VideosJson);
        if (index >= 0 && index < videos.Count)
        {
            // Each field is overwritten from the form. Null strings stay null after the trim, and
            // Height falls back to 500 as in AddVideo.
            videos[index].VideoUrl = videoUrl?.Trim();
            videos[index].Title = title?.Trim();
            videos[index].WidgetZone = widgetZone?.Trim();
            videos[index].FullScreen = fullScreen;
            videos[index].Height = height > 0 ? height : 500;
            videos[index].Width = width;
            videos[index].Autoplay = autoplay;
            videos[index].Muted = muted;
            videos[index].Loop = loop;
            videos[index].MarginTop = marginTop;
            videos[index].MarginRight = marginRight;
            videos[index].MarginBottom = marginBottom;
            videos[index].MarginLeft = marginLeft;

            // The whole list is reserialized, so the entry keeps its position and no other entry
            // is touched.
            settings.VideosJson = SerializeVideos(videos);

            await _settingService.SaveSettingOverridablePerStoreAsync(
                settings,
                x => x.VideosJson,
                storeScope > 0,
                storeScope,
                false);

            await _settingService.ClearCacheAsync();

            _notificationService.SuccessNotification("Video updated.");
        }

        return await Configure();
    }

    // --- Locale resources ---

    [HttpPost]
    public async Task<IActionResult> InitializeLocaleResources()
    {
        // Seeds or refreshes the plugin's admin labels and hints and returns JSON for the page's
        // reset-locale request.
        if (!await _permissionService.AuthorizeAsync(ManageWidgetsPermission))
            return AccessDeniedView();

        // Existing keys are updated and missing ones are added, so calling this repeatedly is
        // harmless.
        await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
        {
            ["Plugins.Widgets.Video.VideoUrl"] = "Video URL",
            ["Plugins.Widgets.Video.VideoUrl.Hint"] = "Enter a YouTube URL or a direct video file URL (mp4, webm).",
            ["Plugins.Widgets.Video.Title"] = "Title",
            ["Plugins.Widgets.Video.Title.Hint"] = "Optional title for this video.",
            ["Plugins.Widgets.Video.FullScreen"] = "Full screen",
            ["Plugins.Widgets.Video.FullScreen.Hint"] = "Stretches the video area to fill the entire viewport height.",
            ["Plugins.Widgets.Video.Height"] = "Height (px)",
            ["Plugins.Widgets.Video.Height.Hint"] = "Fixed height in pixels. Only used when 'Full screen' is unchecked.",
            ["Plugins.Widgets.Video.Width"] = "Width (px)",
            ["Plugins.Widgets.Video.Width.Hint"] = "Fixed width in pixels. Leave 0 for full width.",
            ["Plugins.Widgets.Video.Autoplay"] = "Autoplay",
            ["Plugins.Widgets.Video.Autoplay.Hint"] = "Videos will start playing automatically (browser policies may require muted).",
            ["Plugins.Widgets.Video.Muted"] = "Muted",
            ["Plugins.Widgets.Video.Muted.Hint"] = "Videos will be muted by default.",
            ["Plugins.Widgets.Video.Loop"] = "Loop",
            ["Plugins.Widgets.Video.Loop.Hint"] = "Videos will loop continuously.",
            ["Plugins.Widgets.Video.PurchaseCode"] = "Purchase code",
            ["Plugins.Widgets.Video.PurchaseCode.Hint"] = "Enter the purchase code from your license to activate the plugin.",
            ["Plugins.Widgets.Video.License"] = "License",
            ["Plugins.Widgets.Video.License.Valid"] = "License is valid",
            ["Plugins.Widgets.Video.License.Invalid"] = "License is not valid",
            ["Plugins.Widgets.Video.WidgetZone"] = "Widget zone",
            ["Plugins.Widgets.Video.WidgetZone.Hint"] = "Select the widget zone where this video should be displayed.",
            ["Plugins.Widgets.Video.WidgetZones.CustomPlaceholder"] = "Type custom widget zone name…",
            ["Plugins.Widgets.Video.WidgetZones.AddCustom"] = "Add",
            ["Plugins.Widgets.Video.AddVideo"] = "Add Video",
            ["Plugins.Widgets.Video.Videos"] = "Videos",
            ["Plugins.Widgets.Video.Videos.NoVideos"] = "No videos have been added yet.",
            ["Plugins.Widgets.Video.Videos.Delete"] = "Delete",
            ["Plugins.Widgets.Video.NewVideo"] = "New Video",
            ["Plugins.Widgets.Video.ResetLocale"] = "Reset locale resources",
            ["Plugins.Widgets.Video.ProductVideo"] = "Product Video",
            ["Plugins.Widgets.Video.ProductVideo.WidgetZone"] = "Display position",
            ["Plugins.Widgets.Video.ProductVideo.WidgetZone.Hint"] = "Select where the video should appear on the product page.",
            ["Plugins.Widgets.Video.ProductVideo.Remove"] = "Remove video",
            ["Plugins.Widgets.Video.MaxUploadSizeMB"] = "Max upload size (MB)",
            ["Plugins.Widgets.Video.MaxUploadSizeMB.Hint"] = "Maximum allowed video file upload size in megabytes. Default is 500 MB.",
            ["Plugins.Widgets.Video.Margin"] = "Margin (px)",
            ["Plugins.Widgets.Video.Margin.Top"] = "Top",
            ["Plugins.Widgets.Video.Margin.Right"] = "Right",
            ["Plugins.Widgets.Video.Margin.Bottom"] = "Bottom",
            ["Plugins.Widgets.Video.Margin.Left"] = "Left"
        });

        return Json(new { Result = true });
    }

    // --- Product video management ---

    [HttpPost]
    public async Task<IActionResult> AddProductVideo(
        int productId, string videoUrl, string widgetZone,
        int width, int height, bool autoplay, bool muted, bool loop,
        int marginTop, int marginRight, int marginBottom, int marginLeft)
    {
        // The product actions report failures as JSON objects with Result false and a message,
        // never as a view.
        if (!await _permissionService.AuthorizeAsync(ManageWidgetsPermission))
            return Json(new { Result = false, Message = "Access denied." });

        // A productId that matches no product stops here before any attribute is read.
        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Json(new { Result = false, Message = "Product not found." });

        if (string.IsNullOrWhiteSpace(videoUrl))
            return Json(new { Result = false, Message = "Video URL is required." });

        // Product videos live in the product's "VideoPluginData" attribute, not in settings. Here
        // the height default is 400 rather than 500, and no widget zone is required.
        var videos = await GetProductVideosAsync(product);
        videos.Insert(0, new VideoItem
        {
            VideoUrl = videoUrl?.Trim(),
            WidgetZone = widgetZone?.Trim(),
            Width = width,
            Height = height > 0 ? height : 400,
            Autoplay = autoplay,
            Muted = muted,
            Loop = loop,
            MarginTop = marginTop,
            MarginRight = marginRight,
            MarginBottom = marginBottom,
            MarginLeft = marginLeft
        });

        // Writes the whole list back as a JSON array.
        await SaveProductVideosAsync(product, videos);

        return Json(new { Result = true, Message = "Video added to product." });
    }

    [HttpPost]
    public async Task<IActionResult> DeleteProductVideo(int productId, int index)
    {
        if (!await _permissionService.AuthorizeAsync(ManageWidgetsPermission))
            return Json(new { Result = false, Message = "Access denied." });

        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Json(new { Result = false, Message = "Product not found." });

        var videos = await GetProductVideosAsync(product);
        if (index < 0 || index >= videos.Count)
            return Json(new { Result = false, Message = "Invalid index." });

        videos.RemoveAt(index);
        // Removing the last video clears the attribute by saving null instead of "[]". Both read
        // back as an empty list through GetProductVideosAsync.
        if (videos.Any())
            await SaveProductVideosAsync(product, videos);
        else
            await _genericAttributeService.SaveAttributeAsync<string>(product, "VideoPluginData", null);

        return Json(new { Result = true, Message = "Video removed from product." });
    }

    [HttpPost]
    public async Task<IActionResult> UpdateProductVideo(
        int productId, int index, string videoUrl, string widgetZone,
        int width, int height, bool autoplay, bool muted, bool loop,
        int marginTop, int marginRight, int marginBottom, int marginLeft)
    {
        if (!await _permissionService.AuthorizeAsync(ManageWidgetsPermission))
            return Json(new { Result = false, Message = "Access denied." });

        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Json(new { Result = false, Message = "Product not found." });

        var videos = await GetProductVideosAsync(product);
        if (index < 0 || index >= videos.Count)
            return Json(new { Result = false, Message = "Invalid index." });

        // Every field is replaced from the request, so a caller must send all values, not just the
        // changed ones.
        videos[index].VideoUrl = videoUrl?.Trim();
        videos[index].WidgetZone = widgetZone?.Trim();
        videos[index].Width = width;
        videos[index].Height = height > 0 ? height : 400;
        videos[index].Autoplay = autoplay;
        videos[index].Muted = muted;
        videos[index].Loop = loop;
        videos[index].MarginTop = marginTop;
        videos[index].MarginRight = marginRight;
        videos[index].MarginBottom = marginBottom;
        videos[index].MarginLeft = marginLeft;
        await SaveProductVideosAsync(product, videos);

        return Json(new { Result = true, Message = "Product video updated." });
    }

    private async Task<IList<VideoItem>> GetProductVideosAsync(Product product)
    {
        // A missing attribute or a blank value means the product has no videos.
        var json = await _genericAttributeService.GetAttributeAsync<string>(product, "VideoPluginData");
        if (string.IsNullOrWhiteSpace(json))
            return new List<VideoItem>();

        // Both parses match property names case-insensitively. If the array parse throws, the JSON
        // is retried as a single object. For example, {"VideoUrl":"a.mp4"} fails as a list and
        // comes back as a list of one. Any later save then rewrites it in array form.
        try
        {
            // Support both array (new format) and single object (legacy format)
            return JsonSerializer.Deserialize<List<VideoItem>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? new List<VideoItem>();
        }
        catch
        {
            try
            {
                // When both parses fail, an empty list is returned, and the next save replaces the
                // unreadable value.
                var single = JsonSerializer.Deserialize<VideoItem>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return single != null ? new List<VideoItem> { single } : new List<VideoItem>();
            }
            catch { return new List<VideoItem>(); }
        }
    }

    private async Task SaveProductVideosAsync(Product product, IList<VideoItem> videos)
    {
        // Always writes the array form; the single-object form is only ever read.
        var json = JsonSerializer.Serialize(videos);
        await _genericAttributeService.SaveAttributeAsync(product, "VideoPluginData", json);
    }

    // --- Upload video ---

    [HttpPost]
    [DisableRequestSizeLimit]
    [RequestFormLimits(MultipartBodyLengthLimit = long.MaxValue)]
    public async Task<IActionResult> UploadVideo(IFormFile videoFile)
    {
        if (!await _permissionService.AuthorizeAsync(ManageWidgetsPermission))
            return Json(new { Result = false, Message = "Access denied." });

        // A missing or zero-length file is rejected before any settings are loaded.
        if (videoFile == null || videoFile.Length == 0)
            return Json(new { Result = false, Message = "No file selected." });

        // Enforce the plugin's configured upload size limit (defaults to 500 MB)
        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<VideoSettings>(storeScope);
        // The cast to long comes before the multiplication, so the arithmetic is done in 64 bits.
        // With the default, 500 × 1024 × 1024 = 524,288,000 bytes. A limit of 4096 MB gives
        // 4,294,967,296, which would overflow int.
        var maxBytes = (long)(settings.MaxUploadSizeMB > 0 ? settings.MaxUploadSizeMB : 500) * 1024 * 1024;
        if (videoFile.Length > maxBytes)
            return Json(new { Result = false, Message = $"File exceeds the maximum upload size of {settings.MaxUploadSizeMB} MB." });

        var allowedExtensions = new[] { ".mp4", ".webm", ".ogg" };
        // Only the file name's extension is checked, lowercased, so ".MP4" passes. A name with no
        // extension gives an empty string and is rejected.
        var ext = Path.GetExtension(videoFile.FileName).ToLowerInvariant();
        if (Array.IndexOf(allowedExtensions, ext) < 0)
            return Json(new { Result = false, Message = "Only .mp4, .webm and .ogg files are allowed." });

        var uploadsDir = _fileProvider.GetAbsolutePath("uploads", "videos");
        // Makes sure the uploads folder exists before the file is written.
        _fileProvider.CreateDirectory(uploadsDir);

        // The "N" format gives 32 hex digits without hyphens. The client's file name is discarded
        // except for its extension, so uploads cannot collide or overwrite each other by name.
        var uniqueName = Guid.NewGuid().ToString("N") + ext;
        var filePath = _fileProvider.Combine(uploadsDir, uniqueName);

        // The stream is disposed, and the file closed, before the URL is returned.
        using (var stream = new FileStream(filePath, FileMode.Create))
        {
            await videoFile.CopyToAsync(stream);
        }

        // Builds a site-relative URL under the same uploads/videos folder, for use as a VideoUrl.
        var url = $"/uploads/videos/{uniqueName}";
        return Json(new { Result = true, Url = url });
    }

    // --- Helpers ---

    private IList<SelectListItem> GetAvailableWidgetZones()
    {
        // Reads the public static string properties of PublicWidgetZones through reflection. The
        // hash set removes duplicate zone values that two properties might share.
        var zones = typeof(PublicWidgetZones)
            .GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(p => p.PropertyType == typeof(string))
            .Select(p => (string)p.GetValue(null))
            .ToHashSet();

        // Sorted with the default string comparison and used for both the text and the value of
        // each option.
        return zones.OrderBy(z => z).Select(z => new SelectListItem { Text = z, Value = z }).ToList();
    }

    /// <summary>
    /// Fetches a trial license key from the license server for this store.
    /// Returns empty string if the request fails or times out.
    /// </summary>
    private async Task<string> FetchTrialLicenseAsync(int storeId)
    {
        // Any exception, including an HTTP timeout, a network error or unparsable JSON, is
        // swallowed, and the caller receives an empty string.
        try
        {
            var store = await _storeContext.GetCurrentStoreAsync();
            var storeUrl = store?.Url ?? string.Empty;
            var albelioVersion = "4.90";

            // An empty parsed query collection URL-encodes its values when turned into a string,
            // so a store URL containing ":" or "/" is escaped in the request.
            var query = System.Web.HttpUtility.ParseQueryString(string.Empty);
            query["plugin"] = "Widgets.Video";
            query["storeUrl"] = storeUrl;
            query["albelioVersion"] = albelioVersion;
            query["secret"] = "YOUR_TRIAL_SECRET";
            var requestUrl = $"https://license.example/api/calculate-license/trial?{query}";

            var client = _httpClientFactory.CreateClient("VideoTrial");
            // Sets the timeout on the client just created from the factory, so the wait is capped
            // at 10 seconds.
            client.Timeout = TimeSpan.FromSeconds(10);
            var response = await client.GetAsync(requestUrl);
            // Any non-success status means no trial code.
            if (!response.IsSuccessStatusCode)
                return string.Empty;

            var json = await response.Content.ReadAsStringAsync();
            using var doc = JsonDocument.Parse(json);
            // Only a root-level "licenseKey" property is read. A missing property falls through to
            // the empty result, and a non-object root throws and is caught.
            if (doc.RootElement.TryGetProperty("licenseKey", out var keyEl))
                return keyEl.GetString() ?? string.Empty;
        }
        catch
        {
            // Trial is optional; failures yield an empty code
        }

        // Reached when the response has no key or an exception was caught.
        return string.Empty;
    }
}

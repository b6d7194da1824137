/*
 * Renders one video from the plugin settings into a widget zone, and only when the plugin is
 * licensed. It loads the video settings for the current store and falls back to the global (store
 * 0) settings when the store has none. The settings hold a JSON list of video items, and the first
 * item with a URL whose zone matches is rendered. No license, no settings, bad JSON or no match
 * each yield empty content.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Plugin.Widgets.Video.Models;
using Albelio.Plugin.Widgets.Video.Services;
using Albelio.Services.Configuration;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Widgets.Video.Components;

[ViewComponent(Name = "WidgetsVideo")]
public class WidgetsVideoViewComponent : AlbelioViewComponent
{
    private readonly IStoreContext _storeContext;
    private readonly ISettingService _settingService;
    private readonly IVideoLicenseService _licenseService;

    public WidgetsVideoViewComponent(
        IStoreContext storeContext,
        ISettingService settingService,
        IVideoLicenseService licenseService)
    {
        _storeContext = storeContext;
        _settingService = settingService;
        _licenseService = licenseService;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        // The license check comes first, so an unlicensed install never touches the settings.
        bool isLicensed = await _licenseService.IsLicensedAsync();
        if (!isLicensed)
            return Content(string.Empty);

        Albelio.Core.Domain.Stores.Store store = await _storeContext.GetCurrentStoreAsync();
        VideoSettings settings = await _settingService.LoadSettingAsync<VideoSettings>(store.Id);

        // Fallback to global settings (store ID 0) if store-specific settings are empty
        if (string.IsNullOrWhiteSpace(settings.VideosJson) && store.Id > 0)
        {
            // The global settings replace the store's only if they actually contain videos.
            // Otherwise the empty store settings are kept.
            VideoSettings globalSettings = await _settingService.LoadSettingAsync<VideoSettings>(0);
            if (!string.IsNullOrWhiteSpace(globalSettings.VideosJson))
                settings = globalSettings;
        }

        // Deserialize all videos and find the one matching this widget zone
        List<VideoItem> allVideos;
        try
        {
            // No options are passed here, so property names must match the model's casing exactly.
            // Malformed JSON gives an empty list.
            allVideos = string.IsNullOrWhiteSpace(settings.VideosJson)
                ? new List<VideoItem>()
                : System.Text.Json.JsonSerializer.Deserialize<List<VideoItem>>(settings.VideosJson) ?? new();
        }
        catch
        {
            allVideos = new List<VideoItem>();
        }

        // Only the first matching item is used, even if several share the zone. The stored zone is
        // trimmed and compared without regard to case.
        VideoItem? matched = allVideos.FirstOrDefault(v =>
            !string.IsNullOrWhiteSpace(v.VideoUrl)
            && string.Equals(v.WidgetZone?.Trim(), widgetZone, StringComparison.InvariantCultureIgnoreCase));

        if (matched == null)
            return Content(string.Empty);

        // Unlike the product widget, this keeps the item's full screen flag and falls back to a
        // height of 500 when the height is zero or less.
        PublicInfoModel model = new PublicInfoModel
        {
            VideoUrl = matched.VideoUrl,
            Title = matched.Title,
            FullScreen = matched.FullScreen,
            Height = matched.Height > 0 ? matched.Height : 500,
            Width = matched.Width,
            Autoplay = matched.Autoplay,
            Muted = matched.Muted,
            Loop = matched.Loop,
            MarginTop = matched.MarginTop,
            MarginRight = matched.MarginRight,
            MarginBottom = matched.MarginBottom,
            MarginLeft = matched.MarginLeft,
            IsLicensed = await _licenseService.IsLicensedAsync()
        };

        return View("~/Plugins/Widgets.Video/Views/PublicInfo.cshtml", model);
    }
}

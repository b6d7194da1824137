/*
 * Registers a video widget: it tells the host which widget zones it renders in and which view
 * component serves each zone, and it installs or removes its settings and locale texts. Zones come
 * from the CMS video lists kept as JSON in settings, plus one admin product zone and a fixed set
 * of product page zones. The static product zone set is shared by the zone list and the component
 * choice, so both agree on which zones are product pages.
 */
using System.Text.Json;
using Albelio.Core;
using Albelio.Plugin.Widgets.Video.Components;
using Albelio.Plugin.Widgets.Video.Models;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Plugins;
using Albelio.Web.Framework.Infrastructure;

namespace Albelio.Plugin.Widgets.Video;

public class VideoPlugin : BasePlugin, IWidgetPlugin
{
    /// <summary>
    /// Injected services used by install, uninstall, zone listing and the configuration URL.
    /// </summary>
    private readonly ILocalizationService _localizationService;
    private readonly ISettingService _settingService;
    private readonly IWebHelper _webHelper;

    public VideoPlugin(
        ILocalizationService localizationService,
        ISettingService settingService,
        IWebHelper webHelper)
    {
        _localizationService = localizationService;
        _settingService = settingService;
        _webHelper = webHelper;
    }

    #region IWidgetPlugin

    /// <summary>
    /// The zones of the CMS videos (of every store), the admin product block and the product page zones
    /// </summary>
    public async Task<IList<string>> GetWidgetZonesAsync()
    {
        var zones = new List<string>();

        // Settings are filtered by name only, with no store filter, so the video list of every
        // store adds its zones, not just the current store's.
        var allSettings = await _settingService.GetAllSettingsAsync();
        var videosJsonRows = allSettings
            .Where(s => s.Name.Equals("videosettings.videosjson", StringComparison.OrdinalIgnoreCase));

        foreach (var row in videosJsonRows)
        {
            // A blank value has no list to parse, and deserializing it would throw, so the row is
            // skipped.
            if (string.IsNullOrWhiteSpace(row.Value))
                continue;

            try
            {
                // A literal JSON null yields null, which becomes an empty list. Videos with no URL
                // or no zone are left out, and zones are trimmed so " home " and "home" count as
                // the same zone.
                var videos = JsonSerializer.Deserialize<List<VideoItem>>(row.Value) ?? new List<VideoItem>();
                zones.AddRange(videos
                    .Where(v => !string.IsNullOrWhiteSpace(v.VideoUrl) && !string.IsNullOrWhiteSpace(v.WidgetZone))
                    .Select(v => v.WidgetZone.Trim()));
            }
            catch
            {
                // ignore broken JSON rows
            }
        }

        // The admin and product page zones are added whatever the JSON holds, so product video
        // blocks still render when no CMS video exists.
        zones.Add(AdminWidgetZones.ProductDetailsBlock);
        zones.AddRange(_productPublicZones);

        // Duplicates are dropped ignoring case, and the first spelling is kept: "Home" then "HOME"
        // yields only "Home".
        return zones.Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();
    }

    public override string GetConfigurationPageUrl()
    {
        // The store location is used exactly as returned, with no separator added before "Admin".
        return $"{_webHelper.GetStoreLocation()}Admin/WidgetsVideo/Configure";
    }

    /// <summary>
    /// Gets a type of a view component for displaying widget
    /// </summary>
    public Type GetWidgetViewComponent(string widgetZone)
    {
        // The admin zone is checked first. Any zone that is neither it nor a product page zone,
        // including every zone taken from the JSON lists, gets the CMS video component.
        if (string.Equals(widgetZone, AdminWidgetZones.ProductDetailsBlock, StringComparison.InvariantCultureIgnoreCase))
            return typeof(ProductVideoAdminViewComponent);

        if (_productPublicZones.Contains(widgetZone))
            return typeof(ProductVideoPublicViewComponent);

        return typeof(WidgetsVideoViewComponent);
    }

    public bool HideInWidgetList => false;

    #endregion

    #region Install/Uninstall

    public override async Task InstallAsync()
    {
        // Only the upload limit is set; the other settings keep their defaults: no purchase code,
        // trial not issued, no video list.
        await _settingService.SaveSettingAsync(new VideoSettings { MaxUploadSizeMB = 500 });

        await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
        {
            ["Plugins.Widgets.Video.VideoUrl"] = "Video URL",
            ["Plugins.Widgets.Video.Title"] = "Title",
            ["Plugins.Widgets.Video.FullScreen"] = "Full screen",
            ["Plugins.Widgets.Video.Height"] = "Height (px)",
            ["Plugins.Widgets.Video.Width"] = "Width (px)",
            ["Plugins.Widgets.Video.Autoplay"] = "Autoplay",
            ["Plugins.Widgets.Video.Muted"] = "Muted",
            ["Plugins.Widgets.Video.Loop"] = "Loop",
            ["Plugins.Widgets.Video.PurchaseCode"] = "Purchase code",
            ["Plugins.Widgets.Video.License"] = "License",
            ["Plugins.Widgets.Video.License.Valid"] = "License is valid",
            ["Plugins.Widgets.Video.License.Invalid"] = "License is not valid",
            ["Plugins.Widgets.Video.WidgetZone"] = "Widget zone",
            ["Plugins.Widgets.Video.AddVideo"] = "Add Video",
            ["Plugins.Widgets.Video.Videos"] = "Videos",
            ["Plugins.Widgets.Video.Videos.NoVideos"] = "No videos have been added yet.",
            ["Plugins.Widgets.Video.ProductVideo"] = "Product Video",
            ["Plugins.Widgets.Video.ProductVideo.WidgetZone"] = "Display position",
            ["Plugins.Widgets.Video.MaxUploadSizeMB"] = "Max upload size (MB)"
        });

        await base.InstallAsync();
    }

    public override async Task UninstallAsync()
    {
        await _settingService.DeleteSettingAsync<VideoSettings>();

        // The prefix passed here is shared by every key added at install.
        await _localizationService.DeleteLocaleResourcesAsync("Plugins.Widgets.Video");

        await base.UninstallAsync();
    }

    #endregion

    /// <summary>
    /// Compared ignoring case, so a zone name matches whatever casing it arrives in, both when
    /// listing zones and when choosing a component.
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

/*
 * Renders a slider for a widget zone from store-wide settings. It loads RadialumeSliderSettings
 * for the current store, validates the license for that store and parses SlidersJson as a list of
 * slider items. The first item whose trimmed WidgetZone matches the requested zone, ignoring case,
 * becomes a PublicInfoModel, and its list index forms the instance id and the data URL. Blank
 * JSON, no match, or any exception while parsing or building the model yields empty content.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Plugin.Widgets.RadialumeSlider.Infrastructure.Cache;
using Albelio.Plugin.Widgets.RadialumeSlider.Models;
using Albelio.Plugin.Widgets.RadialumeSlider.Services;
using Albelio.Services.Configuration;
using Albelio.Services.Media;
using Albelio.Web.Framework.Components;
using System.Text.Json;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Components
{
    /// <summary>
    /// Renders a slider on the public homepage.
    /// Settings are loaded from the collection (selected by WidgetZone).
    /// </summary>
    [ViewComponent(Name = "WidgetsRadialumeSlider")]
    public class WidgetsRadialumeSliderViewComponent : AlbelioViewComponent
    {
        private readonly IStoreContext _storeContext;
        private readonly IStaticCacheManager _staticCacheManager;
        private readonly ISettingService _settingService;
        private readonly IPictureService _pictureService;
        private readonly IWebHelper _webHelper;
        private readonly IRadialumeSliderLicenseService _licenseService;
        /// <summary>
        /// Shared across instances so stored JSON property names bind regardless of their casing.
        /// </summary>
        private static readonly JsonSerializerOptions _jsonOpts = new() { PropertyNameCaseInsensitive = true };

        public WidgetsRadialumeSliderViewComponent(
            IStoreContext storeContext,
            IStaticCacheManager staticCacheManager,
            ISettingService settingService,
            IPictureService pictureService,
            IWebHelper webHelper,
            IRadialumeSliderLicenseService licenseService)
        {
            _storeContext = storeContext;
            _staticCacheManager = staticCacheManager;
            _settingService = settingService;
            _pictureService = pictureService;
            _webHelper = webHelper;
            _licenseService = licenseService;
        }

        public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object? additionalData)
        {
            var store = await _storeContext.GetCurrentStoreAsync();
            var settings = await _settingService.LoadSettingAsync<RadialumeSliderSettings>(store.Id);
            // Validation runs on every call, even when no slider matches. Only the license flag is
            // used.
            var (isLicensed, _, _) = await _licenseService.ValidateAsync(store.Id);

            // Collection-based sliders (match by WidgetZone)
            if (!string.IsNullOrWhiteSpace(settings.SlidersJson))
            {
                // The try also covers picture lookups and model building, so an exception from the
                // picture service or cache also ends in empty content.
                try
                {
                    // A JSON null literal returns null here, which skips the loop and falls
                    // through to empty content.
                    var sliders = JsonSerializer.Deserialize<List<SliderCollectionItem>>(settings.SlidersJson, _jsonOpts);
                    if (sliders != null)
                    {
                        // The loop returns on the first match, so later items assigned to the same
                        // zone are never shown.
                        for (int i = 0; i < sliders.Count; i++)
                        {
                            var s = sliders[i];
                            if (!string.Equals(s.WidgetZone?.Trim(), widgetZone, StringComparison.InvariantCultureIgnoreCase))
                                continue;

                            // For a match at index 2 this gives "COL_COL2" and
                            // "/Plugins/RadialumeSlider/col/2/slider-data.json".
                            var model = await BuildModelFromCollectionItem(s, isLicensed,
                                instanceId: $"COL_COL{i}",
                                dataUrl:    $"/Plugins/RadialumeSlider/col/{i}/slider-data.json");
                            return View("~/Plugins/Widgets.RadialumeSlider/Views/PublicInfo.cshtml", model);
                        }
                    }
                }
                catch { /* ignore */ }
            }

            return Content(string.Empty);
        }

        /// <summary>
        /// Copies the four slide slots and layout fields. A SliderHeight or SlideDuration of zero
        /// or less becomes 900 or 9000. Width and margins pass through as stored.
        /// </summary>
        private async Task<PublicInfoModel> BuildModelFromCollectionItem(
            SliderCollectionItem s, bool isLicensed, string instanceId, string dataUrl)
        {
            return new PublicInfoModel
            {
                Picture1Url    = await GetPictureUrlAsync(s.Picture1Id),
                Text1          = s.Text1,
                SubText1       = s.SubText1,
                Link1          = s.Link1,
                ButtonText1    = s.ButtonText1,
                AltText1       = s.AltText1,
                Picture2Url    = await GetPictureUrlAsync(s.Picture2Id),
                Text2          = s.Text2,
                SubText2       = s.SubText2,
                Link2          = s.Link2,
                ButtonText2    = s.ButtonText2,
                AltText2       = s.AltText2,
                Picture3Url    = await GetPictureUrlAsync(s.Picture3Id),
                Text3          = s.Text3,
                SubText3       = s.SubText3,
                Link3          = s.Link3,
                ButtonText3    = s.ButtonText3,
                AltText3       = s.AltText3,
                Picture4Url    = await GetPictureUrlAsync(s.Picture4Id),
                Text4          = s.Text4,
                SubText4       = s.SubText4,
                Link4          = s.Link4,
                ButtonText4    = s.ButtonText4,
                AltText4       = s.AltText4,
                SliderTitle    = s.SliderTitle,
                SliderSubTitle = s.SliderSubTitle,
                FullScreen     = s.FullScreen,
                SliderHeight   = s.SliderHeight > 0 ? s.SliderHeight : 900,
                SliderWidth    = s.SliderWidth,
                SlideDuration  = s.SlideDuration > 0 ? s.SlideDuration : 9000,
                IsLicensed     = isLicensed,
                InstanceId     = instanceId,
                SliderDataUrl  = dataUrl,
                MarginTop      = s.MarginTop,
                MarginRight    = s.MarginRight,
                MarginBottom   = s.MarginBottom,
                MarginLeft     = s.MarginLeft,
            };
        }
        /// <summary>
        /// Returns a picture URL cached under a key built from the picture id and the current
        /// request scheme.
        /// </summary>
        protected async Task<string> GetPictureUrlAsync(int pictureId)
        {
            // A zero id means an empty slot and returns an empty string without a cache lookup.
            if (pictureId == 0) return "";
            var cacheKey = _staticCacheManager.PrepareKeyForDefaultCache(
                ModelCacheEventConsumer.PICTURE_URL_MODEL_KEY,
                pictureId,
                _webHelper.IsCurrentConnectionSecured() ? Uri.UriSchemeHttps : Uri.UriSchemeHttp);
            return await _staticCacheManager.GetAsync(cacheKey, async () =>
            {
                // A missing picture yields null, because no default picture is requested. It is
                // cached as an empty string.
                return await _pictureService.GetPictureUrlAsync(pictureId, showDefaultPicture: false) ?? "";
            });
        }
    }
}

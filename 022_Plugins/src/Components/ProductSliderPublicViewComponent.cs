/*
 * Renders one slider on a public product page from the product's JSON slider collection, stored in
 * the "SliderPluginData" generic attribute. The product id comes by reflection from the widget's
 * additional data. The collection is then parsed and filtered to items whose trimmed WidgetZone
 * equals the requested zone, ignoring case. Only the first match is shown, and its position in the
 * full list forms the instance id and the data URL, so reordering stored items changes both. Each
 * failure along the way returns empty content instead of an error. Picture URLs are cached per
 * picture id and request scheme.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Media;
using Albelio.Plugin.Widgets.RadialumeSlider.Infrastructure.Cache;
using Albelio.Plugin.Widgets.RadialumeSlider.Models;
using Albelio.Plugin.Widgets.RadialumeSlider.Services;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Media;
using Albelio.Web.Framework.Components;
using System.Text.Json;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Components
{
    /// <summary>
    /// Renders a slider on the public product detail page.
    /// Each slider collection item is assigned to a widget zone;
    /// this component filters by { productId + widgetZone }.
    /// </summary>
    [ViewComponent(Name = "ProductSliderPublic")]
    public class ProductSliderPublicViewComponent : AlbelioViewComponent
    {
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly IProductService _productService;
        private readonly IRadialumeSliderLicenseService _licenseService;
        private readonly IPictureService _pictureService;
        private readonly IWebHelper _webHelper;
        private readonly IStaticCacheManager _staticCacheManager;
        /// <summary>
        /// Shared across instances so JSON property names bind regardless of their casing.
        /// </summary>
        private static readonly JsonSerializerOptions _jsonOpts = new() { PropertyNameCaseInsensitive = true };

        public ProductSliderPublicViewComponent(
            IGenericAttributeService genericAttributeService,
            IProductService productService,
            IRadialumeSliderLicenseService licenseService,
            IPictureService pictureService,
            IWebHelper webHelper,
            IStaticCacheManager staticCacheManager)
        {
            _genericAttributeService = genericAttributeService;
            _productService = productService;
            _licenseService = licenseService;
            _pictureService = pictureService;
            _webHelper = webHelper;
            _staticCacheManager = staticCacheManager;
        }

        public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
        {
            if (additionalData == null)
                return Content(string.Empty);

            var idProp = additionalData.GetType().GetProperty("Id");
            if (idProp == null)
                return Content(string.Empty);

            // Unboxing cast: an Id that is not an int throws InvalidCastException, and a null
            // value throws NullReferenceException, rather than returning empty content.
            var productId = (int)idProp.GetValue(additionalData)!;
            if (productId == 0)
                return Content(string.Empty);

            var product = await _productService.GetProductByIdAsync(productId);
            if (product == null)
                return Content(string.Empty);

            var json = await _genericAttributeService.GetAttributeAsync<string>(product, "SliderPluginData");
            if (string.IsNullOrWhiteSpace(json))
                return Content(string.Empty);

            List<SliderCollectionItem> sliders;
            // A JSON null literal gives null despite the null-forgiving operator, and the next
            // check catches it. Malformed JSON is caught here.
            try { sliders = JsonSerializer.Deserialize<List<SliderCollectionItem>>(json, _jsonOpts)!; }
            catch { return Content(string.Empty); }

            if (sliders == null || !sliders.Any())
                return Content(string.Empty);

            // Each index is captured before filtering, so it is the item's position in the full
            // stored list. Example: items [zone "home", zone " productdetails_top "] with
            // widgetZone "ProductDetails_Top" match only index 1.
            var matching = sliders
                .Select((s, i) => (Slider: s, Index: i))
                .Where(x => string.Equals(x.Slider.WidgetZone?.Trim(), widgetZone, StringComparison.InvariantCultureIgnoreCase))
                .ToList();

            if (!matching.Any())
                return Content(string.Empty);

            // The license is checked only once a matching slider exists, so products without a
            // match skip the call.
            var isLicensed = await _licenseService.IsLicensedAsync();
            var (s, idx) = matching.First();

            // For product 42 and index 1 this gives "COL_P42_1" and
            // "/Plugins/RadialumeSlider/product/42/1/slider-data.json".
            var instanceId = $"COL_P{productId}_{idx}";
            var dataUrl    = $"/Plugins/RadialumeSlider/product/{productId}/{idx}/slider-data.json";

            // A SliderHeight or SlideDuration of zero or less falls back to 900 or 9000. Width and
            // margins are passed through unchanged.
            var model = new PublicInfoModel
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

            return View("~/Plugins/Widgets.RadialumeSlider/Views/PublicInfo.cshtml", model);
        }

        private async Task<string> GetPictureUrlAsync(int pictureId)
        {
            // An id of zero means the slot has no picture, so it returns an empty string without
            // touching the cache.
            if (pictureId == 0) return "";
            // The key includes the scheme, so URLs for HTTP and HTTPS requests are cached
            // separately.
            var cacheKey = _staticCacheManager.PrepareKeyForDefaultCache(
                ModelCacheEventConsumer.PICTURE_URL_MODEL_KEY,
                pictureId,
                _webHelper.IsCurrentConnectionSecured() ? Uri.UriSchemeHttps : Uri.UriSchemeHttp);
            return await _staticCacheManager.GetAsync(cacheKey, async () =>
            {
                // With showDefaultPicture false, a missing picture can yield null. That becomes an
                // empty string, and the empty string is cached like any URL.
                return await _pictureService.GetPictureUrlAsync(pictureId, showDefaultPicture: false) ?? "";
            });
        }
    }
}

/*
 * Builds the storefront slider's configuration JSON for one request. It loads the store's slider
 * settings and may overlay them with one slider entry. That entry comes from a JSON list kept in
 * settings or on a product attribute. It then reads a template JSON file and patches it in two
 * stages. First it makes raw text replacements for size and duration, which must run before
 * parsing because they match exact template text. Then it edits the JsonNode tree for images,
 * focal points, sunbeam values, text, slide removal, ordering and the global layers. Picture URLs
 * come through a cached helper, and stored lists are read by a deserializer that yields an empty
 * list on bad input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.RadialumeSlider.Models;
using Albelio.Plugin.Widgets.RadialumeSlider.Services;
using Albelio.Plugin.Widgets.RadialumeSlider.Infrastructure.Cache;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Media;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Controllers
{
    public class RadialumeSliderPublicController : Controller
    {
        /// <summary>
        /// Injected services, kept read-only for the lifetime of the controller.
        /// </summary>
        private readonly IStoreContext _storeContext;
        private readonly IStaticCacheManager _staticCacheManager;
        private readonly ISettingService _settingService;
        private readonly IPictureService _pictureService;
        private readonly IWebHelper _webHelper;
        private readonly IAlbelioFileProvider _fileProvider;
        private readonly IRadialumeSliderLicenseService _licenseService;
        /// <summary>
        /// Reads the per-product slider list stored under the "SliderPluginData" attribute.
        /// </summary>
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly Albelio.Services.Catalog.IProductService _productService;

        /// <summary>
        /// Only stores the injected dependencies; no argument is checked here.
        /// </summary>
        public RadialumeSliderPublicController(
            IStoreContext storeContext,
            IStaticCacheManager staticCacheManager,
            ISettingService settingService,
            IPictureService pictureService,
            IWebHelper webHelper,
            IAlbelioFileProvider fileProvider,
            IRadialumeSliderLicenseService licenseService,
            IGenericAttributeService genericAttributeService,
            Albelio.Services.Catalog.IProductService productService)
        {
            _storeContext = storeContext;
            _staticCacheManager = staticCacheManager;
            _settingService = settingService;
            _pictureService = pictureService;
            _webHelper = webHelper;
            _fileProvider = fileProvider;
            _licenseService = licenseService;
            _genericAttributeService = genericAttributeService;
            _productService = productService;
        }

        /// <summary>
        /// src "col" picks entry idx from the store's SlidersJson, and src "product" with pid &gt;
        /// 0 picks entry idx from that product's attribute. Any other src, a missing product or an
        /// out-of-range idx leaves the store settings untouched. Example: src=col, idx=2 with a
        /// two-item list keeps the store values.
        /// </summary>
        public async Task<IActionResult> SliderData(string src, int idx, int pid)
        {
            var store = await _storeContext.GetCurrentStoreAsync();
            // The settings object is only changed in memory below; nothing in this action saves
            // it.
            var settings = await _settingService.LoadSettingAsync<RadialumeSliderSettings>(store.Id);

            // Override per-slide settings with the correct collection item or product item
            SliderCollectionItem collectionItem = null;
            if (src == "col")
            {
                // DeserializeSliders yields an empty list for empty or unreadable JSON, so the
                // bounds check also covers that case.
                var sliders = DeserializeSliders(settings.SlidersJson);
                if (idx >= 0 && idx < sliders.Count)
                    collectionItem = sliders[idx];
            }
            else if (src == "product" && pid > 0)
            {
                // A pid that matches no product skips the overlay, and the store settings are used
                // as they are.
                var prod = await _productService.GetProductByIdAsync(pid);
                if (prod != null)
                {
                    var attrJson = await _genericAttributeService.GetAttributeAsync<string>(prod, "SliderPluginData");
                    var sliders = DeserializeSliders(attrJson);
                    if (idx >= 0 && idx < sliders.Count)
                        collectionItem = sliders[idx];
                }
            }

            if (collectionItem != null)
            {
                // Every field is copied, empty ones included, so a blank value in the chosen entry
                // replaces the store value instead of falling back to it.
                settings.Picture1Id = collectionItem.Picture1Id;
                settings.Picture2Id = collectionItem.Picture2Id;
                settings.Picture3Id = collectionItem.Picture3Id;
                settings.Picture4Id = collectionItem.Picture4Id;
                settings.Text1 = collectionItem.Text1; settings.SubText1 = collectionItem.SubText1;
                settings.Link1 = collectionItem.Link1; settings.ButtonText1 = collectionItem.ButtonText1;
                settings.AltText1 = collectionItem.AltText1;
                settings.FocalPointX1 = collectionItem.FocalPointX1; settings.FocalPointY1 = collectionItem.FocalPointY1;
                settings.SunbeamPositionX1 = collectionItem.SunbeamPositionX1; settings.SunbeamPositionY1 = collectionItem.SunbeamPositionY1;
                settings.SunbeamExposure1 = collectionItem.SunbeamExposure1;
                settings.Text2 = collectionItem.Text2; settings.SubText2 = collectionItem.SubText2;
                settings.Link2 = collectionItem.Link2; settings.ButtonText2 = collectionItem.ButtonText2;
                settings.AltText2 = collectionItem.AltText2;
                settings.FocalPointX2 = collectionItem.FocalPointX2; settings.FocalPointY2 = collectionItem.FocalPointY2;
                settings.SunbeamPositionX2 = collectionItem.SunbeamPositionX2; settings.SunbeamPositionY2 = collectionItem.SunbeamPositionY2;
                settings.SunbeamExposure2 = collectionItem.SunbeamExposure2;
                settings.Text3 = collectionItem.Text3; settings.SubText3 = collectionItem.SubText3;
                settings.Link3 = collectionItem.Link3; settings.ButtonText3 = collectionItem.ButtonText3;
                settings.AltText3 = collectionItem.AltText3;
                settings.FocalPointX3 = collectionItem.FocalPointX3; settings.FocalPointY3 = collectionItem.FocalPointY3;
                settings.SunbeamPositionX3 = collectionItem.SunbeamPositionX3; settings.SunbeamPositionY3 = collectionItem.SunbeamPositionY3;
                settings.SunbeamExposure3 = collectionItem.SunbeamExposure3;
                settings.Text4 = collectionItem.Text4; settings.SubText4 = collectionItem.SubText4;
                settings.Link4 = collectionItem.Link4; settings.ButtonText4 = collectionItem.ButtonText4;
                settings.AltText4 = collectionItem.AltText4;
                settings.FocalPointX4 = collectionItem.FocalPointX4; settings.FocalPointY4 = collectionItem.FocalPointY4;
                settings.SunbeamPositionX4 = collectionItem.SunbeamPositionX4; settings.SunbeamPositionY4 = collectionItem.SunbeamPositionY4;
                settings.SunbeamExposure4 = collectionItem.SunbeamExposure4;
                settings.FullScreen = collectionItem.FullScreen; settings.SliderHeight = collectionItem.SliderHeight;
                settings.SliderWidth = collectionItem.SliderWidth;
                settings.SlideDuration = collectionItem.SlideDuration;
                settings.SunbeamEnabled = collectionItem.SunbeamEnabled;
                settings.SliderTitle = collectionItem.SliderTitle; settings.SliderSubTitle = collectionItem.SliderSubTitle;
            }

            // Load base JSON
            var jsonPath = _fileProvider.MapPath("~/Plugins/Widgets.RadialumeSlider/Content/radialumeslider/slider-data.json");
            // The template is read from disk on every call; all later edits work on this string,
            // not on the file.
            var json = _fileProvider.ReadAllText(jsonPath, System.Text.Encoding.UTF8);

            // Get picture URLs
            var picture1Url = await GetPictureUrlAsync(settings.Picture1Id);
            // A missing or unset picture comes back as "", which later marks that slide as empty.
            var picture2Url = await GetPictureUrlAsync(settings.Picture2Id);
            var picture3Url = await GetPictureUrlAsync(settings.Picture3Id);
            var picture4Url = await GetPictureUrlAsync(settings.Picture4Id);

            // Mapping for JSON keys
            var slidePictures = new Dictionary<string, string>
            {
                { "131", picture1Url ?? "" },
                { "132", picture2Url ?? "" },
                { "133", picture3Url ?? "" },
                { "134", picture4Url ?? "" }
            };

            // Apply SliderHeight
            if (!settings.FullScreen)
            {
                // A height of zero or less falls back to 900.
                var height = settings.SliderHeight > 0 ? settings.SliderHeight : 900;
                // This matches the template's size block exactly; if the text differs, Replace
                // silently changes nothing. Example: height 600 gives fullHeight false and height
                // [600,600,"#a","#a","#a"].
                json = json.Replace(
                    "\"size\":{\"fullHeight\":true,\"width\":[1600,1240,1024,778,480],\"height\":[\"#a\",900,\"#a\",\"#a\",\"#a\"]",
                    $"\"size\":{{\"fullHeight\":false,\"width\":[1600,1240,1024,778,480],\"height\":[{height},{height},\"#a\",\"#a\",\"#a\"]");
                // The cached heights are rewritten to the same value at every breakpoint, e.g. 600
                // gives ["600",600,600,600,600].
                json = json.Replace(
                    "\"cachedHeight\":[\"#a\",1012,1012,1012,853.3333333333333712289459072]",
                    $"\"cachedHeight\":[\"{height}\",{height},{height},{height},{height}]");

                // The width array survives the size replacement above, so it can still be matched
                // here. Every occurrence of it is rewritten.
                if (settings.SliderWidth > 0)
                {
                    // Lower breakpoints are capped at their template widths. For example, w=1200
                    // gives [1200,1200,1024,778,480] and w=700 gives [700,700,700,700,480].
                    var w = settings.SliderWidth;
                    json = json.Replace(
                        "\"width\":[1600,1240,1024,778,480]",
                        $"\"width\":[{w},{w},{Math.Min(w, 1024)},{Math.Min(w, 778)},{Math.Min(w, 480)}]");
                }
            }

            // Apply slide duration (autoplay)
            var duration = settings.SlideDuration > 0 ? settings.SlideDuration : 9000;
            // The template is left alone at the default of 9000. Any other value adds a len entry,
            // e.g. 5000 gives {"LROU":false,"len":5000}.
            if (duration != 9000)
            {
                json = json.Replace(
                    "\"default\":{\"LROU\":false}",
                    $"\"default\":{{\"LROU\":false,\"len\":{duration}}}");
            }

            // Parse JSON to modify slides
            var jsonNode = JsonNode.Parse(json);
            // Parse returns null only for a JSON null document; in that case the text-patched
            // string is returned without tree edits.
            if (jsonNode != null)
            {
                // Global sunbeam toggle
                var sunbeamEnabled = settings.SunbeamEnabled;
                // The global sunbeam switch takes the setting's value, whichever way it is set.
                var globalSunbeam = jsonNode["settings"]?["addOns"]?["sunbeam"];
                if (globalSunbeam != null)
                {
                    globalSunbeam["u"] = sunbeamEnabled;
                }

                // Slides are keyed by id. Keys 131 to 134 are the four picture slides, and 135
                // holds the shared layers.
                var slides = jsonNode["slides"]?.AsObject();
                if (slides != null)
                {
                    // Update per-slide BG images, sunbeam values, and overlay text
                    var slideSettings = new Dictionary<string, (int sunX, int sunY, int sunExp, int focalX, int focalY, string btnText, string link, (string headline, string text, string headlineLayer, string taglineLayer) rest)>
                    {
                        { "131", (settings.SunbeamPositionX1, settings.SunbeamPositionY1, settings.SunbeamExposure1, settings.FocalPointX1, settings.FocalPointY1, settings.ButtonText1, settings.Link1, (settings.Text1, settings.SubText1, "7", "5")) },
                        { "132", (settings.SunbeamPositionX2, settings.SunbeamPositionY2, settings.SunbeamExposure2, settings.FocalPointX2, settings.FocalPointY2, settings.ButtonText2, settings.Link2, (settings.Text2, settings.SubText2, "7", "8")) },
                        { "133", (settings.SunbeamPositionX3, settings.SunbeamPositionY3, settings.SunbeamExposure3, settings.FocalPointX3, settings.FocalPointY3, settings.ButtonText3, settings.Link3, (settings.Text3, settings.SubText3, "7", "8")) },
                        { "134", (settings.SunbeamPositionX4, settings.SunbeamPositionY4, settings.SunbeamExposure4, settings.FocalPointX4, settings.FocalPointY4, settings.ButtonText4, settings.Link4, (settings.Text4, settings.SubText4, "7", "8")) }
                    };

                    foreach (var slideEntry in slides)
                    {
                        // Slides outside the four picture keys, such as 135, are not touched in
                        // this loop.
                        if (!slideSettings.TryGetValue(slideEntry.Key, out var s))
                            continue;

                        var layers = slideEntry.Value?["layers"]?.AsObject();
                        // Layer "4" is treated as each slide's background; a slide without it gets
                        // none of the per-slide edits.
                        if (layers == null || !layers.ContainsKey("4"))
                            continue;

                        // Background image URL
                        if (slidePictures.TryGetValue(slideEntry.Key, out var picUrl)
                            && !string.IsNullOrEmpty(picUrl))
                        {
                            // The template image stays in place when no URL exists. Such slides
                            // are removed further down anyway.
                            var bgImage = layers["4"]?["bg"]?["image"];
                            if (bgImage != null)
                                bgImage["src"] = picUrl;
                        }

                        // Background image position (focal point)
                        var bgPos = layers["4"]?["bg"]?["image"]?["pos"];
                        if (bgPos != null)
                        {
                            // Focal values are written as percentage strings, e.g. 30 and 70
                            // become "30%" and "70%".
                            bgPos["x"] = $"{s.focalX}%";
                            bgPos["y"] = $"{s.focalY}%";
                        }

                        // Sunbeam per-slide values
                        var sunbeam = layers["4"]?["addOns"]?["sunbeam"];
                        if (sunbeam != null)
                        {
                            // When sunbeam is disabled, only the switch changes and the template's
                            // other sunbeam values are kept.
                            sunbeam["u"] = sunbeamEnabled;
                            if (sunbeamEnabled)
                            {
                                sunbeam["lc"]["x"] = s.sunX;
                                sunbeam["lc"]["y"] = s.sunY;
                                sunbeam["exposure"] = s.sunExp;
                                // Decay, weight, wave and interaction are fixed values; only
                                // position and exposure come from settings.
                                sunbeam["decay"] = 95;
                                sunbeam["weight"] = 0.8;
                                sunbeam["wave"] = 0.6;
                                sunbeam["interaction"] = true;
                            }
                        }

                        // Headline/tagline override if set
                        if (!string.IsNullOrEmpty(s.rest.headline) && layers.ContainsKey(s.rest.headlineLayer))
                        {
                            // Every slide puts its headline in layer "7". The tagline sits in
                            // layer "5" for slide 131 and in layer "8" for the other slides. An
                            // empty setting keeps the template text.
                            var headlineContent = layers[s.rest.headlineLayer]?["content"];
                            if (headlineContent != null)
                                headlineContent["text"] = s.rest.headline;
                        }
                        if (!string.IsNullOrEmpty(s.rest.text) && layers.ContainsKey(s.rest.taglineLayer))
                        {
                            var taglineContent = layers[s.rest.taglineLayer]?["content"];
                            if (taglineContent != null)
                                taglineContent["text"] = s.rest.text;
                        }
                    }

                    // Map nav layer ID, slide key, and order cleanly:
                    // Layer 10 (nav 1) -> Slide 131 (Image 1) -> Order 1
                    // Layer 12 (nav 2) -> Slide 132 (Image 2) -> Order 2
                    // Layer 13 (nav 3) -> Slide 133 (Image 3) -> Order 3
                    // Layer 14 (nav 4) -> Slide 134 (Image 4) -> Order 4
                    var slideNavMap = new[]
                    {
                        ("131", "10"),
                        ("132", "12"),
                        ("133", "13"),
                        ("134", "14")
                    };

                    // 1. Identify empty picture slide keys
                    var emptySlideKeys = new List<string>();
                    // A slide counts as empty when its picture URL is "", which covers unset ids
                    // and pictures with no URL.
                    foreach (var (slideKey, _) in slideNavMap)
                    {
                        if (!slidePictures.TryGetValue(slideKey, out var url) || string.IsNullOrEmpty(url))
                            emptySlideKeys.Add(slideKey);
                    }

                    // 2. Remove empty slides and navigation layers dynamically
                    var orderIdx = 1;
                    // Kept slides are renumbered without gaps. Example: with pictures 1 and 3
                    // missing, slide 132 gets order 1 and slide 134 gets order 2.
                    foreach (var (slideKey, navLayer) in slideNavMap)
                    {
                        if (emptySlideKeys.Contains(slideKey))
                        {
                            slides.Remove(slideKey);
                        }
                        else
                        {
                            // Removed slides are skipped by the else branch, so orderIdx only
                            // counts the slides that remain.
                            var slideNode = slides[slideKey]?["slide"];
                            if (slideNode != null)
                                slideNode["order"] = orderIdx++;
                        }
                    }

                    // 3. Apply imgs order and create imgs array containing ONLY active/non-empty images
                    var imgsArray = new JsonArray();
                    foreach (var (slideKey, _) in slideNavMap)
                    {
                        if (!emptySlideKeys.Contains(slideKey) && slidePictures.TryGetValue(slideKey, out var url))
                        {
                            // Each entry is built as text with a fixed 1240×1012 size. The order
                            // follows slideNavMap, so it matches the slide order set above.
                            imgsArray.Add(JsonNode.Parse($"{{\"lib\":\"\",\"src\":\"{url}\",\"r\":{{\"w\":1240,\"h\":1012}}}}"));
                        }
                    }
                    // The template's imgs list is replaced as a whole, not merged.
                    jsonNode!["settings"]!["imgs"] = imgsArray;

                    // Slide 135 carries the title, subtitle, navigation and call-to-action layers
                    // shared by all slides.
                    var globalSlide = slides["135"];
                    if (globalSlide != null)
                    {
                        var globalLayers = globalSlide["layers"]?.AsObject();
                        if (globalLayers != null)
                        {
                            // The license state is queried once and controls both the subtitle and
                            // whether layer 15 may be dropped.
                            var isLicensed = await _licenseService.IsLicensedAsync();

                            // Slider Title
                            if (string.IsNullOrEmpty(settings.SliderTitle))
                                globalLayers.Remove("16");
                            else if (globalLayers["16"]?["content"] != null)
                                globalLayers["16"]!["content"]!["text"] = settings.SliderTitle;

                            // Slider Subtitle
                            if (isLicensed)
                            {
                                // When licensed, an empty subtitle removes layer 17; otherwise its
                                // text is set if the layer has content.
                                if (string.IsNullOrEmpty(settings.SliderSubTitle))
                                    globalLayers.Remove("17");
                                else if (globalLayers["17"]?["content"] != null)
                                    globalLayers["17"]!["content"]!["text"] = settings.SliderSubTitle;
                            }
                            else
                            {
                                // When unlicensed, the configured subtitle is ignored and layer 17
                                // shows this notice instead.
                                var subText = "✖✖✖ UNLICENSED ✖✖✖";
                                if (globalLayers["17"]?["content"] != null)
                                {
                                    // The notice text is set, and its content is marked for
                                    // uppercase display.
                                    globalLayers["17"]!["content"]!["text"] = subText;
                                    globalLayers["17"]!["content"]!["trans"] = "uppercase";
                                }

                                // The color array has five entries, one per breakpoint, matching
                                // the five-entry width and height arrays above.
                                globalLayers["17"]!["color"] = JsonNode.Parse("[\"#a\",\"rgba(255,220,0,0.85)\",\"rgba(255,220,0,0.85)\",\"rgba(255,220,0,0.85)\",\"rgba(255,220,0,0.85)\"]")!;

                                // The font sizes also hold one value per breakpoint, from widest
                                // to narrowest.
                                var fontNode = globalLayers["17"]?["font"];
                                if (fontNode != null)
                                    fontNode["size"] = JsonNode.Parse("[30,18,16,14,13]")!;
                            }

                            // Remove layer 15 if there's no title or subtitle AND the slider is licensed
                            if (isLicensed && string.IsNullOrEmpty(settings.SliderTitle) && string.IsNullOrEmpty(settings.SliderSubTitle))
                            {
                                // Layer 15 is only dropped when licensed and both texts are empty.
                                // When unlicensed it stays, because the notice is shown.
                                globalLayers.Remove("15");
                            }

                            // Hide empty navigation item keys from main menu
                            foreach (var (slideKey, navLayer) in slideNavMap)
                            {
                                // Navigation entries follow slideNavMap, so a slide removed above
                                // also loses its nav layer, e.g. slide 132 drops layer 12.
                                if (emptySlideKeys.Contains(slideKey))
                                {
                                    globalLayers.Remove(navLayer);
                                }
                            }

                            // Navigation labels
                            var navLabels = new[]
                            {
                                ("10", settings.Text1),
                                ("12", settings.Text2),
                                ("13", settings.Text3),
                                ("14", settings.Text4)
                            };
                            // The navigation labels reuse the slide headlines Text1 to Text4. The
                            // ContainsKey check skips nav layers removed just above.
                            foreach (var (layerId, label) in navLabels)
                            {
                                if (!string.IsNullOrEmpty(label) && globalLayers.ContainsKey(layerId))
                                {
                                    var navContent = globalLayers[layerId]?["content"];
                                    if (navContent != null)
                                        navContent["text"] = label;
                                }
                            }

                            // Main CTA text
                            var buttonTexts = new[] { settings.ButtonText1, settings.ButtonText2, settings.ButtonText3, settings.ButtonText4 };
                            // The first non-empty button text wins. For example, an empty
                            // ButtonText1 and "Shop" in ButtonText2 give "Shop". Only the text is
                            // applied to layer 26.
                            var firstButtonText = buttonTexts.FirstOrDefault(t => !string.IsNullOrEmpty(t));
                            if (firstButtonText != null)
                            {
                                if (globalLayers["26"]?["content"] != null)
                                    globalLayers["26"]!["content"]!["text"] = firstButtonText;
                            }
                            else
                            {
                                // Remove CTA layer completely if no slide has a button text
                                globalLayers.Remove("26");
                            }
                        }

                        // Remove the global CTA action trigger
                        var globalActions = globalSlide["slide"]?["actions"]?.AsArray();
                        if (globalActions != null)
                        {
                            // The loop walks backwards, so RemoveAt does not shift entries still
                            // to be checked. It removes only the last action whose first source is
                            // "26", and it runs whether or not layer 26 was kept.
                            for (int i = globalActions.Count - 1; i >= 0; i--)
                            {
                                var srcArr = globalActions[i]?["src"]?.AsArray();
                                if (srcArr != null && srcArr.Count > 0 && srcArr[0]?.ToString() == "26")
                                {
                                    globalActions.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                }

                // The edited tree is written back as compact JSON, replacing the text-patched
                // string.
                json = jsonNode.ToJsonString();
            }

            // The body is returned as raw JSON text, so it is not serialized a second time.
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns a picture's URL, or "" when the picture has none, caching the result per picture
        /// id and request scheme.
        /// </summary>
        private async Task<string> GetPictureUrlAsync(int pictureId)
        {
            // The scheme is part of the key, so http and https pages get separately cached URLs
            // for the same picture.
            var cacheKey = _staticCacheManager.PrepareKeyForDefaultCache(
                ModelCacheEventConsumer.PICTURE_URL_MODEL_KEY,
                pictureId,
                _webHelper.IsCurrentConnectionSecured() ? System.Uri.UriSchemeHttps : System.Uri.UriSchemeHttp);

            return await _staticCacheManager.GetAsync(cacheKey, async () =>
            {
                // showDefaultPicture is false, so a missing picture yields null rather than a
                // placeholder. It is stored as "", and that empty result is cached as well.
                return await _pictureService.GetPictureUrlAsync(pictureId, showDefaultPicture: false) ?? "";
            });
        }

        /// <summary>
        /// Shared options let stored JSON property names match the item's properties regardless of
        /// letter case.
        /// </summary>
        private static readonly JsonSerializerOptions _jsonOpts = new() { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// Empty or whitespace input, a JSON null and malformed JSON all return a new empty list,
        /// so callers only need a bounds check and never handle an exception.
        /// </summary>
        private static IList<SliderCollectionItem> DeserializeSliders(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return new List<SliderCollectionItem>();
            try { return System.Text.Json.JsonSerializer.Deserialize<List<SliderCollectionItem>>(json, _jsonOpts) ?? new List<SliderCollectionItem>(); }
            catch { return new List<SliderCollectionItem>(); }
        }
    }

}

/*
 * Renders a product's stored videos in a public widget zone. It reads the product id from the
 * additional data by reflection and loads the "VideoPluginData" attribute. That JSON is parsed as
 * a list, or as one legacy item. Entries with a URL whose zone matches the current zone are mapped
 * to display models, and each carries the current license flag for the view. Any missing piece
 * along the way yields empty content rather than an error.
 */
using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Albelio.Plugin.Widgets.Video.Models;
using Albelio.Plugin.Widgets.Video.Services;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Widgets.Video.Components;

[ViewComponent(Name = "ProductVideoPublic")]
public class ProductVideoPublicViewComponent : AlbelioViewComponent
{
    private readonly IGenericAttributeService _genericAttributeService;
    private readonly IProductService _productService;
    private readonly IVideoLicenseService _licenseService;

    public ProductVideoPublicViewComponent(
        IGenericAttributeService genericAttributeService,
        IProductService productService,
        IVideoLicenseService licenseService)
    {
        _genericAttributeService = genericAttributeService;
        _productService = productService;
        _licenseService = licenseService;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        if (additionalData == null)
            return Content(string.Empty);

        PropertyInfo? idProp = additionalData.GetType().GetProperty("Id");
        if (idProp == null)
            return Content(string.Empty);

        // The Id value is unboxed as an int. Zero means there is no product to show videos for.
        int productId = (int)idProp.GetValue(additionalData)!;
        if (productId == 0)
            return Content(string.Empty);

        Albelio.Core.Domain.Catalog.Product? product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Content(string.Empty);

        string? json = await _genericAttributeService.GetAttributeAsync<string?>(
            product, "VideoPluginData");

        if (string.IsNullOrWhiteSpace(json))
            return Content(string.Empty);

        List<VideoItem>? videos;
        try
        {
            videos = JsonSerializer.Deserialize<List<VideoItem>>(json, _jsonOpts);
        }
        catch
        {
            // legacy single-video format
            try
            {
                // A legacy single item is wrapped in a one-item list. It is not checked for a URL
                // here, because the zone filter below drops it if the URL is blank.
                VideoItem? single = JsonSerializer.Deserialize<VideoItem>(json, _jsonOpts);
                videos = single != null ? new List<VideoItem> { single } : null;
            }
            catch
            {
                // JSON that is neither a list nor a single item renders nothing.
                return Content(string.Empty);
            }
        }

        if (videos == null || !videos.Any())
            return Content(string.Empty);

        // Only the stored zone is trimmed before the case-insensitive compare. For example, "
        // Product_Details_Before_Collateral " matches "product_details_before_collateral", but an
        // incoming zone with spaces would not match.
        List<VideoItem> matching = videos
            .Where(v => !string.IsNullOrWhiteSpace(v.VideoUrl)
                && string.Equals(v.WidgetZone?.Trim(), widgetZone, StringComparison.InvariantCultureIgnoreCase))
            .ToList();

        if (!matching.Any())
            return Content(string.Empty);

        // The license state is looked up once and copied into every model. Here it does not stop
        // rendering; the view receives it as a flag.
        bool isLicensed = await _licenseService.IsLicensedAsync();

        // Full screen is always off for product videos. A height of zero or less falls back to
        // 400, while the width is passed through unchanged.
        List<PublicInfoModel> models = matching.Select(v => new PublicInfoModel
        {
            VideoUrl = v.VideoUrl,
            Title = v.Title ?? string.Empty,
            FullScreen = false,
            Width = v.Width,
            Height = v.Height > 0 ? v.Height : 400,
            Autoplay = v.Autoplay,
            Muted = v.Muted,
            Loop = v.Loop,
            MarginTop = v.MarginTop,
            MarginRight = v.MarginRight,
            MarginBottom = v.MarginBottom,
            MarginLeft = v.MarginLeft,
            IsLicensed = isLicensed
        }).ToList();

        return View("~/Plugins/Widgets.Video/Views/ProductVideoPublic.cshtml", models);
    }

    private static readonly JsonSerializerOptions _jsonOpts = new()
    {
        PropertyNameCaseInsensitive = true
    };
}

/*
 * Renders the admin editor for a product's videos. It takes the product id from the widget's
 * additional data, loads the product and reads its "VideoPluginData" generic attribute. That JSON
 * is parsed as a list of video items, or else as one legacy item. Whatever parses becomes the
 * starting list of a model, whose defaults prefill the form for adding a new video.
 */
using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Albelio.Plugin.Widgets.Video.Models;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Web.Framework.Components;
using Albelio.Web.Framework.Infrastructure;

namespace Albelio.Plugin.Widgets.Video.Components;

[ViewComponent(Name = "ProductVideoAdmin")]
public class ProductVideoAdminViewComponent : AlbelioViewComponent
{
    private readonly IGenericAttributeService _genericAttributeService;
    private readonly IProductService _productService;

    public ProductVideoAdminViewComponent(
        IGenericAttributeService genericAttributeService,
        IProductService productService)
    {
        _genericAttributeService = genericAttributeService;
        _productService = productService;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        if (additionalData == null)
            return Content(string.Empty);

        // The additional data is untyped, so the id is found by reflection. Any object without an
        // "Id" property renders nothing.
        PropertyInfo? idProp = additionalData.GetType().GetProperty("Id");
        if (idProp == null)
            return Content(string.Empty);

        // The Id value is unboxed as an int. Zero is treated as "no product" and renders nothing.
        int productId = (int)idProp.GetValue(additionalData)!;
        if (productId == 0)
            return Content(string.Empty);

        Albelio.Core.Domain.Catalog.Product? product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Content(string.Empty);

        string? json = await _genericAttributeService.GetAttributeAsync<string?>(
            product, "VideoPluginData");

        // These defaults (height 400, zone before collateral) only prefill the fields for a new
        // entry. They do not change stored videos.
        ProductVideoModel model = new ProductVideoModel
        {
            ProductId = productId,
            NewHeight = 400,
            NewWidgetZone = PublicWidgetZones.ProductDetailsBeforeCollateral
        };

        if (!string.IsNullOrWhiteSpace(json))
        {
            try
            {
                // A JSON null yields an empty list instead of null, so the view always gets a
                // list.
                model.Videos = JsonSerializer.Deserialize<List<VideoItem>>(json, _jsonOpts) ?? new();
            }
            catch
            {
                // legacy single-video format: migrate
                try
                {
                    // Older data holds one object rather than an array. It is kept only if it has
                    // a URL, and any parse failure leaves the list empty.
                    VideoItem? single = JsonSerializer.Deserialize<VideoItem>(json, _jsonOpts);
                    if (single != null && !string.IsNullOrWhiteSpace(single.VideoUrl))
                        model.Videos.Add(single);
                }
                catch { }
            }
        }

        return View("~/Plugins/Widgets.Video/Views/ProductVideoAdmin.cshtml", model);
    }

    private static readonly JsonSerializerOptions _jsonOpts = new()
    {
        PropertyNameCaseInsensitive = true
    };
}

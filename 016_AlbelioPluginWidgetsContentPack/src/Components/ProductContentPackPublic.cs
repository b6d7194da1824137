/*
 * Renders storefront iframes for the content packs attached to one product. The product is found
 * through the Id property of the widget's additional data. Its pack list is read from the same
 * "ContentPackPluginData" generic attribute the admin component writes to the view, and only packs
 * with a content path assigned to the zone being rendered become view models. Each step that finds
 * nothing, or JSON that fails to parse, ends in empty content, so a bad attribute leaves the
 * product page without the iframes instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core.Domain.Catalog;
using Albelio.Plugin.Widgets.ContentPack.Models;
using Albelio.Plugin.Widgets.ContentPack.Services;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Widgets.ContentPack.Components;

/// <summary>
/// Renders one iframe per content pack linked to the product whose widget zone
/// matches the zone being rendered. Loads the pack list from GenericAttribute.
/// </summary>
[ViewComponent(Name = "ProductContentPackPublic")]
public class ProductContentPackPublicViewComponent : AlbelioViewComponent
{
    private readonly IGenericAttributeService _genericAttributeService;
    private readonly IProductService _productService;
    private readonly IContentPackLicenseService _licenseService;

    public ProductContentPackPublicViewComponent(
        IGenericAttributeService genericAttributeService,
        IProductService productService,
        IContentPackLicenseService licenseService)
    {
        _genericAttributeService = genericAttributeService;
        _productService = productService;
        _licenseService = licenseService;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        if (additionalData == null)
            return Content(string.Empty);

        var idProp = additionalData.GetType().GetProperty("Id");
        if (idProp == null)
            return Content(string.Empty);

        var productId = (int)idProp.GetValue(additionalData);
        if (productId == 0)
            return Content(string.Empty);

        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Content(string.Empty);

        var json = await _genericAttributeService
            .GetAttributeAsync<string>(product, "ContentPackPluginData");

        // A blank or missing attribute means no packs are linked to this product.
        if (string.IsNullOrWhiteSpace(json))
            return Content(string.Empty);

        List<ContentPackItem> packs;
        try
        {
            packs = JsonSerializer.Deserialize<List<ContentPackItem>>(json, _jsonOpts);
        }
        catch
        {
            return Content(string.Empty);
        }

        // Covers both a JSON null and an empty array "[]".
        if (packs == null || !packs.Any())
            return Content(string.Empty);

        // Filter for packs whose WidgetZone matches the zone being rendered.
        var matching = packs
            .Where(p => !string.IsNullOrWhiteSpace(p.ContentPath)
                     && string.Equals(p.WidgetZone?.Trim(), widgetZone,
                                      StringComparison.InvariantCultureIgnoreCase))
            .ToList();

        // The filter above trims only the stored zone and ignores case, so a stored "
        // ProductDetailsTop " matches a rendered "productdetailstop". Packs with a blank
        // ContentPath are dropped even when their zone matches. Unlike the global component, every
        // matching pack is kept, in stored order.
        if (!matching.Any())
            return Content(string.Empty);

        // The license result does not stop rendering here. It is copied into each model, so the
        // view decides how an unlicensed pack is shown.
        var isLicensed = await _licenseService.IsLicensedAsync();

        // IframeSrc appends index.html with no separator, so ContentPath must end with one:
        // "/packs/a/" gives "/packs/a/index.html", while "/packs/a" gives "/packs/aindex.html". A
        // Height of 0 or below falls back to 500, and a null Title becomes an empty string.
        var models = matching.Select(p => new PublicInfoModel
        {
            IframeSrc    = p.ContentPath + "index.html",
            Title        = p.Title ?? string.Empty,
            FullScreen   = false, // per-product packs are never full-screen
            Width        = p.Width,
            Height       = p.Height > 0 ? p.Height : 500,
            MarginTop    = p.MarginTop,
            MarginRight  = p.MarginRight,
            MarginBottom = p.MarginBottom,
            MarginLeft   = p.MarginLeft,
            IsLicensed   = isLicensed
        }).ToList();

        return View("~/Plugins/Widgets.ContentPack/Views/ProductContentPackPublic.cshtml", models);
    }

    /// <summary>
    /// These are the same case-insensitive options as the admin component, so both read the stored
    /// JSON identically.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOpts = new()
    {
        PropertyNameCaseInsensitive = true
    };
}

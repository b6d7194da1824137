/*
 * Builds the admin view model that lists a product's linked content packs. The product Id is read
 * by reflection from the widget's additional data, and the product is loaded. Its pack list,
 * stored as JSON in the product's "ContentPackPluginData" generic attribute, is deserialized into
 * the model next to defaults for a new pack. Any missing input yields empty content instead of the
 * view.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core.Domain.Catalog;
using Albelio.Plugin.Widgets.ContentPack.Models;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Web.Framework.Components;
using Albelio.Web.Framework.Infrastructure;

namespace Albelio.Plugin.Widgets.ContentPack.Components;

/// <summary>
/// Admin product edit hook — lists the content packs already linked to the
/// product and offers defaults for adding a new one.
/// </summary>
[ViewComponent(Name = "ProductContentPackAdmin")]
public class ProductContentPackAdminViewComponent : AlbelioViewComponent
{
    private readonly IGenericAttributeService _genericAttributeService;
    private readonly IProductService _productService;

    public ProductContentPackAdminViewComponent(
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

        // Extract product Id from additionalData.
        var idProp = additionalData.GetType().GetProperty("Id");
        // Any additionalData type without a public Id property renders nothing.
        if (idProp == null)
            return Content(string.Empty);

        var productId = (int)idProp.GetValue(additionalData);
        if (productId == 0)
            return Content(string.Empty); // Only show on product edit page (not new product creation).

        var product = await _productService.GetProductByIdAsync(productId);
        if (product == null)
            return Content(string.Empty);

        var json = await _genericAttributeService
            .GetAttributeAsync<string>(product, "ContentPackPluginData");

        // These defaults prefill the add form, so a new pack starts at height 500 in the
        // product-details-before-collateral zone. The existing pack list is filled in below only
        // when stored JSON is present.
        var model = new ProductContentPackModel
        {
            ProductId = productId,
            NewHeight = 500,
            NewWidgetZone = PublicWidgetZones.ProductDetailsBeforeCollateral
        };

        if (!string.IsNullOrWhiteSpace(json))
        {
            try
            {
                // A JSON literal null deserializes to null, so the fallback gives the view an
                // empty list. On an exception, Packs keeps whatever the model initializes it to.
                model.Packs = JsonSerializer.Deserialize<List<ContentPackItem>>(json, _jsonOpts)
                              ?? new List<ContentPackItem>();
            }
            catch
            {
                // Corrupted JSON — start fresh display, don't throw at view-render time.
            }
        }

        return View("~/Plugins/Widgets.ContentPack/Views/ProductContentPackAdmin.cshtml", model);
    }

    /// <summary>
    /// Case-insensitive binding lets stored keys such as "contentPath" fill ContentPath. The public
    /// product component reads the same attribute with the same setting.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOpts = new()
    {
        PropertyNameCaseInsensitive = true
    };
}

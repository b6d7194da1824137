/*
 * Renders the admin editor for a product's flipbooks. The product id is read from whatever object
 * the widget zone passes. The component loads that product and its flipbook list, which is stored
 * as a JSON generic attribute. It then fills a model with the saved entries and preset values for
 * a new entry. If there is no id or no product, the component renders nothing. If the JSON is
 * missing or unreadable, the editor shows an empty list.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core.Domain.Catalog;
using Albelio.Plugin.Widgets.PdfFlipbook.Models;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Web.Framework.Components;
using Albelio.Web.Framework.Infrastructure;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Components;

[ViewComponent(Name = "ProductFlipbookAdmin")]
public class ProductFlipbookAdminViewComponent : AlbelioViewComponent
{
    /// <summary>
    /// Case-insensitive matching lets stored JSON with any property-name casing map onto
    /// FlipbookItem.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOpts = new() { PropertyNameCaseInsensitive = true };

    private readonly IGenericAttributeService _genericAttributeService;
    private readonly IProductService _productService;

    public ProductFlipbookAdminViewComponent(
        IGenericAttributeService genericAttributeService,
        IProductService productService)
    {
        _genericAttributeService = genericAttributeService;
        _productService = productService;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        if (additionalData is null)
            return Content(string.Empty);

        // The type of additionalData is not fixed, so the Id is read by reflection; any object
        // with a public Id property is accepted.
        var idProp = additionalData.GetType().GetProperty("Id");
        if (idProp is null)
            return Content(string.Empty);

        // The cast requires Id to hold a boxed int.
        var productId = (int)idProp.GetValue(additionalData)!;
        if (productId == 0)
            return Content(string.Empty);

        var product = await _productService.GetProductByIdAsync(productId);
        if (product is null)
            return Content(string.Empty);

        var json = await _genericAttributeService.GetAttributeAsync<string>(product, "FlipbookPluginData");

        // These are the preset values for the "add flipbook" form: a height of 700, a #2c2c2c
        // background and the product-details-before-collateral zone.
        var model = new ProductFlipbookModel { ProductId = productId, NewFlipbookHeight = 700, NewBackgroundColor = "#2c2c2c", NewWidgetZone = PublicWidgetZones.ProductDetailsBeforeCollateral };
        if (!string.IsNullOrWhiteSpace(json))
        {
            try
            {
                // A JSON literal null yields an empty list. On a parse error, Flipbooks keeps the
                // value the model gave it.
                model.Flipbooks = JsonSerializer.Deserialize<List<FlipbookItem>>(json, _jsonOpts) ?? [];
            }
            catch
            {
                // Invalid JSON — don't crash, just show empty/defaults
            }
        }

        return View("~/Plugins/Widgets.PdfFlipbook/Views/ProductFlipbookAdmin.cshtml", model);
    }
}

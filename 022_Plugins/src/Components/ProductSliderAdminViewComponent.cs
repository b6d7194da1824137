/*
 * Loads a product's slider collection from JSON stored in its "SliderPluginData" generic attribute
 * and renders it in an admin view. The product id is read by reflection from the widget's
 * additional data. Missing data, a missing Id property, an id of zero or an unknown product each
 * give empty content. A blank or unreadable attribute still renders the view, with ProductId set
 * and Sliders left at the model's default.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Core.Domain.Catalog;
using Albelio.Plugin.Widgets.RadialumeSlider.Models;
using Albelio.Services.Common;
using Albelio.Services.Catalog;
using Albelio.Services.Media;
using Albelio.Web.Framework.Components;
using System.Text.Json;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Components
{
    /// <summary>
    /// Shows the slider collection items stored for a product in the admin area.
    /// </summary>
    [ViewComponent(Name = "ProductSliderAdmin")]
    public class ProductSliderAdminViewComponent : AlbelioViewComponent
    {
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly IProductService _productService;

        public ProductSliderAdminViewComponent(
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

            var idProp = additionalData.GetType().GetProperty("Id");
            if (idProp == null)
                return Content(string.Empty);

            // The cast unboxes the value, so an Id that is not an int throws InvalidCastException,
            // and a null value throws NullReferenceException.
            var productId = (int)idProp.GetValue(additionalData)!;
            if (productId == 0)
                return Content(string.Empty);

            var product = await _productService.GetProductByIdAsync(productId);
            if (product == null)
                return Content(string.Empty);

            var json = await _genericAttributeService.GetAttributeAsync<string>(product, "SliderPluginData");
            var model = new ProductSliderModel { ProductId = productId };

            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    // Parse errors are swallowed, so Sliders keeps the model default. A JSON null
                    // literal becomes an empty list through the null-coalescing fallback.
                    model.Sliders = JsonSerializer.Deserialize<List<SliderCollectionItem>>(json, _jsonOpts) ?? new();
                }
                catch { /* ignore */ }
            }

            return View("~/Plugins/Widgets.RadialumeSlider/Views/ProductSliderAdmin.cshtml", model);
        }

        /// <summary>
        /// Case-insensitive matching lets stored JSON property names such as "widgetzone" bind to
        /// WidgetZone.
        /// </summary>
        private static readonly JsonSerializerOptions _jsonOpts = new()
        {
            PropertyNameCaseInsensitive = true
        };
    }
}

/*
 * Renders the flipbooks attached to a product for one storefront widget zone. The product id comes
 * from the zone's additional data by reflection, and the flipbook list comes from the product's
 * JSON generic attribute, the same key the admin component edits. Entries are kept only if they
 * have pages, a client id and a version, and if their zone matches the one being rendered. Each
 * kept entry becomes a PublicInfoModel whose URLs point into the plugin's flipbook-data folder.
 * Any missing or failing step returns empty content, so the widget simply does not appear.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.PdfFlipbook.Models;
using Albelio.Plugin.Widgets.PdfFlipbook.Services;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Components;

[ViewComponent(Name = "ProductFlipbookPublic")]
public class ProductFlipbookPublicViewComponent : AlbelioViewComponent
{
    /// <summary>
    /// This is case-insensitive, matching the admin component, so both read the same stored JSON
    /// the same way.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOpts = new() { PropertyNameCaseInsensitive = true };

    private readonly IGenericAttributeService _genericAttributeService;
    private readonly IProductService _productService;
    private readonly IPdfFlipbookLicenseService _licenseService;
    private readonly IAlbelioFileProvider _fileProvider;

    public ProductFlipbookPublicViewComponent(
        IGenericAttributeService genericAttributeService,
        IProductService productService,
        IPdfFlipbookLicenseService licenseService,
        IAlbelioFileProvider fileProvider)
    {
        _genericAttributeService = genericAttributeService;
        _productService = productService;
        _licenseService = licenseService;
        _fileProvider = fileProvider;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        if (additionalData is null)
            return Content(string.Empty);

        var idProp = additionalData.GetType().GetProperty("Id");
        if (idProp is null)
            return Content(string.Empty);

        var productId = (int)idProp.GetValue(additionalData)!;
        if (productId == 0)
            return Content(string.Empty);

        var product = await _productService.GetProductByIdAsync(productId);
        if (product is null)
            return Content(string.Empty);

        // "FlipbookPluginData" is the attribute key the admin view component reads; both
        // components depend on it.
        var json = await _genericAttributeService.GetAttributeAsync<string>(product, "FlipbookPluginData");
        if (string.IsNullOrWhiteSpace(json))
            return Content(string.Empty);

        List<FlipbookItem>? flipbooks;
        try
        {
            flipbooks = JsonSerializer.Deserialize<List<FlipbookItem>>(json, _jsonOpts);
        }
        catch
        {
            // Invalid JSON — silently hide the widget
            return Content(string.Empty);
        }

        // An empty array or a JSON null both end here with no output.
        if (flipbooks is null || !flipbooks.Any())
            return Content(string.Empty);

        // The stored zone is trimmed, and the comparison ignores case, so " ProductDetailsTop "
        // matches "productdetailstop". An entry with a null zone never matches.
        var matching = flipbooks
            .Where(f => f.TotalPages > 0
                && !string.IsNullOrWhiteSpace(f.ClientId)
                && !string.IsNullOrWhiteSpace(f.BookVersion)
                && string.Equals(f.WidgetZone?.Trim(), widgetZone, StringComparison.InvariantCultureIgnoreCase))
            .ToList();

        if (!matching.Any())
            return Content(string.Empty);

        // The license is checked once per render and copied onto every model. Here it does not
        // hide the widget; it is only passed to the view.
        var isLicensed = await _licenseService.IsLicensedAsync();

        var models = matching
            .Select(f =>
            {
                // A zero or negative BookNumber counts as book 1. Book 1 uses the folder "pages"
                // and "katalog1.pdf"; book 3 uses "pages3" and "katalog3.pdf".
                var bookNumber = f.BookNumber <= 0 ? 1 : f.BookNumber;
                var bookNumberSuffix = bookNumber > 1 ? bookNumber.ToString() : "";
                // Page images and the page JSON are versioned by BookVersion. The PDF path below
                // is not: it sits directly under the client folder. These URLs are built without
                // checking that the files exist on disk.
                var baseUrl = $"/Plugins/Widgets.PdfFlipbook/flipbook-data/{f.ClientId}/{f.BookVersion}";
                return new PublicInfoModel
                {
                    IMGFiles = $"{baseUrl}/pages{bookNumberSuffix}/{{page}}.png",
                    JSONFile = $"{baseUrl}/pages{bookNumberSuffix}/jsonfile.js",
                    PDFFile = $"/Plugins/Widgets.PdfFlipbook/flipbook-data/{f.ClientId}/katalog{bookNumber}.pdf",
                    ViewerBasePath = "/Plugins/Widgets.PdfFlipbook/Content",
                    FlipbookHeight = f.FlipbookHeight > 0 ? f.FlipbookHeight : 0,
                    FlipbookWidth = f.FlipbookWidth,
                    FullPage = f.FullPage,
                    TotalPages = f.TotalPages,
                    BackgroundColor = !string.IsNullOrEmpty(f.BackgroundColor) ? f.BackgroundColor : "#2c2c2c",
                    IsLicensed = isLicensed,
                    MarginTop = f.MarginTop,
                    MarginRight = f.MarginRight,
                    MarginBottom = f.MarginBottom,
                    MarginLeft = f.MarginLeft,
                };
            })
            .ToList();

        return View("~/Plugins/Widgets.PdfFlipbook/Views/ProductFlipbookPublic.cshtml", models);
    }
}

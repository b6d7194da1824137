/*
 * Builds the storefront's instant-search data. SearchAsync runs a keyword query against products
 * and then, as the settings allow, categories, manufacturers and topics, turning each hit into an
 * item whose link is routed through that entity's SEO slug. BuildWidgetModelAsync gathers the
 * endpoint URLs, timing and layout values the client widget needs before any search runs. Both
 * methods read the same injected InstantSearchSettings, so its limits, thumbnail size and display
 * flags shape the widget and its results together. The service keeps no state between calls beyond
 * its injected dependencies.
 */
using Albelio.Core.Domain.Catalog;
using Albelio.Plugin.Widgets.InstantSearch.Models.Public;
using Albelio.Services.Catalog;
using Albelio.Services.Media;
using Albelio.Services.Seo;
using Albelio.Services.Topics;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Widgets.InstantSearch.Services;

public class InstantSearchService : IInstantSearchService
{
    private readonly ICategoryService _categoryService;
    private readonly IManufacturerService _manufacturerService;
    private readonly IPictureService _pictureService;
    private readonly IPriceFormatter _priceFormatter;
    private readonly IProductService _productService;
    private readonly ITopicService _topicService;
    private readonly IUrlRecordService _urlRecordService;
    private readonly IAlbelioUrlHelper _albelioUrlHelper;
    private readonly InstantSearchSettings _settings;

    public InstantSearchService(
        ICategoryService categoryService,
        IManufacturerService manufacturerService,
        IPictureService pictureService,
        IPriceFormatter priceFormatter,
        IProductService productService,
        ITopicService topicService,
        IUrlRecordService urlRecordService,
        IAlbelioUrlHelper albelioUrlHelper,
        InstantSearchSettings settings)
    {
        _categoryService = categoryService;
        _manufacturerService = manufacturerService;
        _pictureService = pictureService;
        _priceFormatter = priceFormatter;
        _productService = productService;
        _topicService = topicService;
        _urlRecordService = urlRecordService;
        _albelioUrlHelper = albelioUrlHelper;
        _settings = settings;
    }

    /// <summary>
    /// Fills the result in a fixed order: products, categories, manufacturers, topics. SearchUrl
    /// points at the full search page with the same query, so the dropdown can link to the complete
    /// result list.
    /// </summary>
    public async Task<InstantSearchResultModel> SearchAsync(string query, int categoryId, int storeId, int languageId)
    {
        var result = new InstantSearchResultModel
        {
            SearchUrl = _albelioUrlHelper.RouteUrl("ProductSearch", new { q = query })
        };

        // PRODUCTS
        IList<int> categoryFilter = categoryId > 0 ? new List<int> { categoryId } : null;
        // A categoryId of 0 or below passes null instead of a one-element list, so the scope
        // filter is only applied for a positive id. Only individually visible products in the
        // given store are searched, at most MaxProducts of them.
        var products = await _productService.SearchProductsAsync(
            pageSize: _settings.MaxProducts,
            visibleIndividuallyOnly: true,
            categoryIds: categoryFilter,
            storeId: storeId,
            keywords: query,
            searchDescriptions: _settings.SearchDescriptions,
            searchProductTags: _settings.SearchProductTags,
            languageId: languageId);

        // Each product costs several further lookups: pictures, its category mappings, one
        // category and its slug. The total work therefore grows with MaxProducts.
        foreach (var p in products)
        {
            var imageUrl = "";
            if (_settings.ShowThumbnails)
            {
                // Uses the first picture returned. When there is none, it falls back to the
                // default picture URL at the same ThumbnailSize, so a product row shows an image
                // whenever thumbnails are on.
                var pics = await _pictureService.GetPicturesByProductIdAsync(p.Id, 1);
                imageUrl = pics.Count > 0
                    ? await _pictureService.GetPictureUrlAsync(pics[0].Id, _settings.ThumbnailSize)
                    : await _pictureService.GetDefaultPictureUrlAsync(_settings.ThumbnailSize);
            }

            // Stays an empty string when ShowPrice is off. Otherwise it formats the product's own
            // Price field.
            var price = "";
            if (_settings.ShowPrice)
                price = await _priceFormatter.FormatPriceAsync(p.Price);

            // get first category name
            var catName = "";
            // "First" is whatever mapping the service returns at index 0. A mapping to a category
            // that no longer loads yields null, and then an empty name.
            var productCategories = await _categoryService.GetProductCategoriesByProductIdAsync(p.Id);
            if (productCategories.Count > 0)
            {
                var cat = await _categoryService.GetCategoryByIdAsync(productCategories[0].CategoryId);
                catName = cat?.Name ?? "";
            }

            var slug = await _urlRecordService.GetSeNameAsync(p);
            result.Products.Add(new InstantSearchResultModel.ProductItem(
                p.Id, p.Name,
                _albelioUrlHelper.RouteUrl("ProductDetails", new { SeName = slug }),
                imageUrl, price, catName));
        }

        // CATEGORIES
        if (_settings.MaxCategories > 0)
        {
            // The query is passed as the category name filter. A MaxCategories of 0 skips this
            // block entirely.
            var cats = await _categoryService.GetAllCategoriesAsync(query, storeId: storeId, pageSize: _settings.MaxCategories);
            foreach (var c in cats)
            {
                var slug = await _urlRecordService.GetSeNameAsync(c);
                // A PictureId of 0 gives an empty image URL rather than the default picture used
                // for products. Manufacturers below follow the same rule.
                var catImageUrl = c.PictureId > 0
                    ? await _pictureService.GetPictureUrlAsync(c.PictureId, _settings.ThumbnailSize)
                    : "";
                result.Categories.Add(new InstantSearchResultModel.CategoryItem(c.Id, c.Name,
                    _albelioUrlHelper.RouteUrl("Category", new { SeName = slug }), 0, catImageUrl));
            }
        }

        // MANUFACTURERS
        if (_settings.SearchManufacturers && _settings.MaxManufacturers > 0)
        {
            // Runs only when SearchManufacturers is on and MaxManufacturers is positive. Either
            // condition alone is not enough.
            var mfrs = await _manufacturerService.GetAllManufacturersAsync(query, storeId: storeId, pageSize: _settings.MaxManufacturers);
            foreach (var m in mfrs)
            {
                var slug = await _urlRecordService.GetSeNameAsync(m);
                var mfrImageUrl = m.PictureId > 0
                    ? await _pictureService.GetPictureUrlAsync(m.PictureId, _settings.ThumbnailSize)
                    : "";
                result.Manufacturers.Add(new InstantSearchResultModel.ManufacturerItem(
                    m.Id, m.Name,
                    _albelioUrlHelper.RouteUrl("Manufacturer", new { SeName = slug }), mfrImageUrl));
            }
        }

        // TOPICS
        if (_settings.SearchTopics && _settings.MaxTopics > 0)
        {
            // All topics for the store are loaded and then filtered in memory. Topics with an
            // empty title are skipped, and a match is a case-insensitive substring, so "ship"
            // matches "Shipping & Returns". The MaxTopics cap is applied after filtering.
            var topics = await _topicService.GetAllTopicsAsync(storeId);
            var matched = topics
                .Where(t => !string.IsNullOrEmpty(t.Title) && t.Title.Contains(query, StringComparison.OrdinalIgnoreCase))
                .Take(_settings.MaxTopics)
                .ToList();
            foreach (var t in matched)
            {
                var slug = await _urlRecordService.GetSeNameAsync(t);
                result.Topics.Add(new InstantSearchResultModel.TopicItem(
                    t.Id, t.Title,
                    _albelioUrlHelper.RouteUrl("TopicDetails", new { SeName = slug })));
            }
        }

        // Any section whose setting is off, or that found nothing, is left as an empty list.
        return result;
    }

    /// <summary>
    /// Builds the model the page uses to render the search box, carrying the settings the client
    /// script needs before it calls the search endpoint.
    /// </summary>
    public async Task<InstantSearchWidgetModel> BuildWidgetModelAsync(int storeId)
    {
        var model = new InstantSearchWidgetModel
        {
            SearchEndpointUrl = _albelioUrlHelper.RouteUrl("Plugin.Widgets.InstantSearch.Search"),
            SearchPageUrl = _albelioUrlHelper.RouteUrl("ProductSearch"),
            MinQueryLength = _settings.MinQueryLength,
            DebounceMs = _settings.DebounceMs,
            ShowCategoryScope = _settings.ShowCategoryScope,
            ShowThumbnails = _settings.ShowThumbnails,
            ShowPrice = _settings.ShowPrice,
            Alignment = _settings.Alignment,
            MarginTop = _settings.MarginTop,
            MarginRight = _settings.MarginRight,
            MarginBottom = _settings.MarginBottom,
            MarginLeft = _settings.MarginLeft
        };

        if (_settings.ShowCategoryScope)
        {
            var allCats = await _categoryService.GetAllCategoriesAsync(storeId: storeId, showHidden: false);
            // Offers only top-level categories (ParentCategoryId 0) from the non-hidden list,
            // capped at the first 50 in the order the service returns.
            var rootCats = allCats.Where(c => c.ParentCategoryId == 0).Take(50).ToList();
            foreach (var c in rootCats)
                model.ScopeCategories.Add(new InstantSearchWidgetModel.ScopeCategory(c.Id, c.Name));
        }
        return model;
    }
}

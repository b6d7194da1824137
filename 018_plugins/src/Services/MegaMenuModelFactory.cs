/*
 * Builds the public mega menu model for the current store, customer roles and working language.
 * PrepareMegaMenuModelAsync picks the store-scoped plugin settings and either builds the model
 * directly or through the static cache, then stamps the two colour settings on the result.
 * BuildAsync walks the root categories, skips those disabled by a per-category override and adds
 * manufacturer, topic and featured-product panels to each root. BuildCategoryItemAsync recurses
 * through the category tree up to the configured depth. CollectDescendantIds gathers a root's
 * whole subtree for the featured-product lookup.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Topics;
using Albelio.Plugin.Widgets.MegaMenu.Domain;
using Albelio.Plugin.Widgets.MegaMenu.Models.Public;
using Albelio.Services.Catalog;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Seo;
using Albelio.Services.Topics;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Widgets.MegaMenu.Services;

public class MegaMenuModelFactory : IMegaMenuModelFactory
{
    private readonly ICategoryService _categoryService;
    private readonly ICustomerService _customerService;
    private readonly ILocalizationService _localizationService;
    private readonly IManufacturerService _manufacturerService;
    private readonly IAlbelioUrlHelper _albelioUrlHelper;
    private readonly IPictureService _pictureService;
    private readonly IPriceFormatter _priceFormatter;
    private readonly IProductService _productService;
    private readonly IStaticCacheManager _staticCacheManager;
    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;
    private readonly ITopicService _topicService;
    private readonly IUrlRecordService _urlRecordService;
    private readonly IWorkContext _workContext;
    private readonly MegaMenuSettings _settings;

    public MegaMenuModelFactory(
        ICategoryService categoryService,
        ICustomerService customerService,
        ILocalizationService localizationService,
        IManufacturerService manufacturerService,
        IAlbelioUrlHelper albelioUrlHelper,
        IPictureService pictureService,
        IPriceFormatter priceFormatter,
        IProductService productService,
        ISettingService settingService,
        IStaticCacheManager staticCacheManager,
        IStoreContext storeContext,
        ITopicService topicService,
        IUrlRecordService urlRecordService,
        IWorkContext workContext,
        MegaMenuSettings settings)
    {
        _categoryService = categoryService;
        _customerService = customerService;
        _localizationService = localizationService;
        _manufacturerService = manufacturerService;
        _albelioUrlHelper = albelioUrlHelper;
        _pictureService = pictureService;
        _priceFormatter = priceFormatter;
        _productService = productService;
        _settingService = settingService;
        _staticCacheManager = staticCacheManager;
        _storeContext = storeContext;
        _topicService = topicService;
        _urlRecordService = urlRecordService;
        _workContext = workContext;
        _settings = settings;
    }

    /// <summary>
    /// Store, customer and language are read first because all three feed the cache key, so
    /// different role sets or languages get separate cached models.
    /// </summary>
    public virtual async Task<MegaMenuModel> PrepareMegaMenuModelAsync()
    {
        var store = await _storeContext.GetCurrentStoreAsync();
        var customer = await _workContext.GetCurrentCustomerAsync();
        var language = await _workContext.GetWorkingLanguageAsync();

        var customerRoleIds = await _customerService.GetCustomerRoleIdsAsync(customer);
        // Role ids are joined in the order the customer service returns them, e.g. roles 1 and 3
        // give the key fragment "1,3".
        var rolesKey = string.Join(",", customerRoleIds);

        // Settings are loaded for this store id rather than taken from the injected settings, so
        // per-store overrides of every menu option apply.
        var storeSettings = await _settingService.LoadSettingAsync<MegaMenuSettings>(store.Id);

        MegaMenuModel model;
        // A cache time of zero or less turns caching off and rebuilds the whole menu on every
        // request.
        if (storeSettings.CacheTimeMinutes > 0)
        {
            var cacheKey = _staticCacheManager
                .PrepareKeyForDefaultCache(new CacheKey(
                    $"Albelio.plugin.widgets.megamenu.model-{store.Id}-{rolesKey}-{language.Id}") { CacheTime = storeSettings.CacheTimeMinutes });

            // BuildAsync is passed as the factory for this key, with the entry lifetime taken from
            // CacheTimeMinutes.
            model = await _staticCacheManager.GetAsync(cacheKey,
                async () => await BuildAsync(store.Id, language, storeSettings));
        }
        else
        {
            model = await BuildAsync(store.Id, language, storeSettings);
        }

        // Colours are read after the cache step, so the stored values replace the defaults that
        // BuildAsync writes, whether the model came from the cache or not; the last argument asks
        // for the store-specific value.
        model.AccentColor = await _settingService.GetSettingByKeyAsync("megamenusettings.accentcolor", "#4ab2f1", store.Id, true);
        model.NavLineColor = await _settingService.GetSettingByKeyAsync("megamenusettings.navlinecolor", "#eee", store.Id, true);

        return model;
    }

    /// <summary>
    /// Rebuild the menu from scratch (no cache). Kept as a protected helper so the cached wrapper
    /// can invoke it when the cache is empty or disabled.
    /// </summary>
    protected virtual async Task<MegaMenuModel> BuildAsync(int storeId, Language language, MegaMenuSettings s)
    {
        // The full category list is fetched once and every later tree walk filters it in memory.
        var allCategories = await _categoryService.GetAllCategoriesAsync(storeId);
        // Missing or malformed override JSON gives an empty list, so every root then uses the
        // default settings.
        var overrides = MegaMenuOverrideStore.Deserialize(s.CategoryOverridesJson);

        // Roots are categories with parent id 0, ordered by DisplayOrder with Name breaking ties.
        var roots = allCategories
            .Where(c => c.ParentCategoryId == 0)
            .OrderBy(c => c.DisplayOrder)
            .ThenBy(c => c.Name)
            .ToList();

        // Sizes are clamped to a minimum, e.g. a RootPictureSize of 0 becomes 8 and a
        // BannerColumnWidth of 50 becomes 120.
        var model = new MegaMenuModel
        {
            HideStandardTopMenu = s.HideStandardTopMenu,
            RootPictureSize = Math.Max(8, s.RootPictureSize),
            SubPictureSize = Math.Max(8, s.SubPictureSize),
            FeaturedPictureSize = Math.Max(16, s.FeaturedPictureSize),
            BannerColumnWidth = Math.Max(120, s.BannerColumnWidth),
            ManufacturersPlacement = s.ManufacturersPlacement,
            TopicsPlacement = s.TopicsPlacement,
            BannerPlacement = s.BannerPlacement,
            FeaturedProductsPlacement = s.FeaturedProductsPlacement,
            AccentColor = "#4ab2f1",
            NavLineColor = "#eee"
        };

        foreach (var root in roots)
        {
            // If several overrides name the same category, the first one wins; a root with no
            // override is shown with defaults.
            var ovr = overrides.FirstOrDefault(o => o.CategoryId == root.Id);
            if (ovr is { Enabled: false })
                continue;

            var item = await BuildCategoryItemAsync(root, allCategories, language, storeId, 1, s);

            item.IsMega = true;
            // An override column count of zero or less, or a missing override, falls back to
            // DefaultColumns.
            item.Columns = ovr?.Columns is > 0 ? ovr.Columns : s.DefaultColumns;

            // The banner image and link are set only when the override names a picture id above
            // zero; banner HTML is applied on its own whenever it is non-blank.
            if (ovr?.BannerPictureId > 0)
            {
                item.BannerImageUrl = await _pictureService.GetPictureUrlAsync(ovr.BannerPictureId);
                item.BannerLinkUrl = ovr.BannerLinkUrl;
            }
            if (!string.IsNullOrWhiteSpace(ovr?.BannerHtml))
                item.BannerHtml = ovr.BannerHtml;

            // ---- Manufacturers panel (per-root, if enabled) ----
            if (s.ShowManufacturers)
            {
                // Manufacturers are fetched again for each root, so every root gets the same panel
                // of at most the first 20 manufacturers.
                var manufacturers = await _manufacturerService.GetAllManufacturersAsync(storeId: storeId);
                var manuItems = new List<MegaMenuItemModel>();
                foreach (var m in manufacturers.Take(20))
                {
                    var seName = await _urlRecordService.GetSeNameAsync(m, language.Id);
                    manuItems.Add(new MegaMenuItemModel
                    {
                        Name = await _localizationService.GetLocalizedAsync(m, x => x.Name, language.Id),
                        Url = await _albelioUrlHelper.RouteGenericUrlAsync<Manufacturer>(new { SeName = seName })
                    });
                }
                // An empty panel is not added, so a store with no manufacturers shows no group.
                if (manuItems.Count > 0)
                    item.ExtraGroups.Add(new MegaMenuLinkGroup
                    {
                        Kind = MegaMenuLinkGroupKind.Manufacturers,
                        Title = await _localizationService.GetResourceAsync("Plugins.Widgets.MegaMenu.Public.Manufacturers"),
                        Items = manuItems
                    });
            }

            // ---- Topics panel ----
            if (s.ShowTopics)
            {
                var allTopics = (await _topicService.GetAllTopicsAsync(storeId)).ToList();
                // The id list is parsed leniently: "3, x,7" yields {3, 7}, because unparsable or
                // non-positive entries turn into 0 and are dropped.
                var selectedIds = (s.TopicsSelectedIds ?? "")
                    .Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => int.TryParse(x.Trim(), out var v) ? v : 0)
                    .Where(id => id > 0)
                    .ToHashSet();
                // An empty selection shows all topics for the store instead of none.
                var topics = selectedIds.Count > 0 ? allTopics.Where(t => selectedIds.Contains(t.Id)).ToList() : allTopics;

                var topicItems = new List<MegaMenuItemModel>();
                foreach (var t in topics)
                {
                    topicItems.Add(new MegaMenuItemModel
                    {
                        Name = await _localizationService.GetLocalizedAsync(t, x => x.Title, language.Id),
                        Url = await _albelioUrlHelper.RouteTopicUrlAsync(t.SystemName)
                    });
                }
                if (topicItems.Count > 0)
                {
                    // A non-blank TopicsSectionTitle setting replaces the localized resource
                    // title.
                    var topicsTitle = !string.IsNullOrWhiteSpace(s.TopicsSectionTitle)
                        ? s.TopicsSectionTitle
                        : await _localizationService.GetResourceAsync("Plugins.Widgets.MegaMenu.Public.Topics");

                    item.ExtraGroups.Add(new MegaMenuLinkGroup
                    {
                        Kind = MegaMenuLinkGroupKind.Topics,
                        Title = topicsTitle,
                        Items = topicItems
                    });
                }
            }

            // ---- Featured products panel (per root category) ----
            if (s.ShowFeaturedProducts && s.FeaturedProductsCount > 0)
            {
                // Collect featured products from this root and its descendants, up to the cap.
                var categoryIds = new List<int> { root.Id };
                // The id list starts with the root and then adds every descendant depth-first, so
                // the root's own featured products are taken first.
                CollectDescendantIds(root.Id, allCategories, categoryIds);

                var collected = new List<Albelio.Core.Domain.Catalog.Product>();
                var seenIds = new HashSet<int>();
                // Duplicates across categories are dropped by product id; querying stops once the
                // cap is reached. With a cap of 4, a root yielding 3 and a child yielding 3 new
                // products gives 6 collected, and Take keeps the first 4.
                foreach (var catId in categoryIds)
                {
                    var part = await _productService.GetCategoryFeaturedProductsAsync(catId, storeId);
                    foreach (var p in part)
                        if (seenIds.Add(p.Id))
                            collected.Add(p);
                    if (collected.Count >= s.FeaturedProductsCount)
                        break;
                }

                foreach (var p in collected.Take(s.FeaturedProductsCount))
                {
                    var pictureSize = Math.Max(16, s.FeaturedPictureSize);
                    // Only the first product picture is used; a product without pictures gets the
                    // default picture URL at the same size.
                    var picture = (await _pictureService.GetPicturesByProductIdAsync(p.Id, 1)).FirstOrDefault();
                    var pictureUrl = picture is not null
                        ? await _pictureService.GetPictureUrlAsync(picture.Id, pictureSize)
                        : await _pictureService.GetDefaultPictureUrlAsync(pictureSize);

                    var seName = await _urlRecordService.GetSeNameAsync(p, language.Id);
                    var url = await _albelioUrlHelper.RouteGenericUrlAsync<Albelio.Core.Domain.Catalog.Product>(new { SeName = seName });

                    item.FeaturedProducts.Add(new MegaMenuFeaturedProduct
                    {
                        ProductId = p.Id,
                        Name = await _localizationService.GetLocalizedAsync(p, x => x.Name, language.Id),
                        Url = url,
                        PictureUrl = pictureUrl,
                        Price = await _priceFormatter.FormatPriceAsync(p.Price)
                    });
                }
            }

            model.RootItems.Add(item);
        }

        return model;
    }

    /// <summary>
    /// Depth is 1 for a root. Picture size follows depth, product counts are optional, and children
    /// are added only while depth does not exceed MaxDepth. With MaxDepth 2, items at depths 1 and
    /// 2 get children and depth-3 items are leaves, so three levels show; with MaxDepth 0 roots
    /// have no children.
    /// </summary>
    protected virtual async Task<MegaMenuItemModel> BuildCategoryItemAsync(
        Category category,
        IList<Category> allCategories,
        Language language,
        int storeId,
        int depth,
        MegaMenuSettings s)
    {
        var item = new MegaMenuItemModel
        {
            CategoryId = category.Id,
            Name = await _localizationService.GetLocalizedAsync(category, x => x.Name, language.Id),
            Url = await _albelioUrlHelper.RouteGenericUrlAsync<Category>(
                new { SeName = await _urlRecordService.GetSeNameAsync(category, language.Id) })
        };

        if (s.ShowPictures && category.PictureId > 0)
        {
            // Only roots use RootPictureSize; every deeper level uses SubPictureSize, both clamped
            // to at least 8.
            var size = depth <= 1 ? Math.Max(8, s.RootPictureSize) : Math.Max(8, s.SubPictureSize);
            item.PictureUrl = await _pictureService.GetPictureUrlAsync(category.PictureId, size);
        }

        if (s.ShowProductCount)
            item.ProductCount = await _productService.GetNumberOfProductsInCategoryAsync(new[] { category.Id }, storeId);

        // Recurse into children up to MaxDepth.
        if (depth > s.MaxDepth)
            return item;

        // Children use the same DisplayOrder-then-Name ordering as the roots.
        var children = allCategories
            .Where(c => c.ParentCategoryId == category.Id)
            .OrderBy(c => c.DisplayOrder)
            .ThenBy(c => c.Name);

        foreach (var child in children)
            item.Children.Add(await BuildCategoryItemAsync(child, allCategories, language, storeId, depth + 1, s));

        return item;
    }

    /// <summary>
    /// Appends every descendant id in pre-order, each child followed by its own subtree, regardless
    /// of MaxDepth.
    /// </summary>
    private static void CollectDescendantIds(int parentId, IList<Category> all, List<int> accumulator)
    {
        foreach (var child in all.Where(x => x.ParentCategoryId == parentId))
        {
            accumulator.Add(child.Id);
            CollectDescendantIds(child.Id, all, accumulator);
        }
    }
}

// Stand-in for the later platform version: its catalogue, media, topic, caching, URL and storefront-model
// services over the in-memory store, a few seeded catalogue rows, and the admin picture upload.
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Configuration;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Topics;
using Albelio.Services.Catalog;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Messages;
using Albelio.Services.Seo;
using Albelio.Services.Topics;
using Albelio.Web.Factories;
using Albelio.Web.Framework.Mvc.Filters;
using Albelio.Web.Framework.Mvc.Routing;
using Albelio.Web.Models.Catalog;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Caching.Memory;

namespace Albelio.Host4;

public partial class InMemoryStore
{
    public InMemoryStore()
    {
        Products.AddRange(new[]
        {
            new Product { Id = 3, Name = "Espresso Roast Beans", Sku = "COF-ESP", Price = 14.90m, ShortDescription = "Dark roast, 1 kg bag",
                FullDescription = "<p>Roasted for espresso machines.</p>", VisibleIndividually = true, Published = true },
            new Product { Id = 4, Name = "Colombia Filter Coffee", Sku = "COF-COL", Price = 11.50m, ShortDescription = "Medium roast, ground",
                FullDescription = "<p>For filter and French press.</p>", VisibleIndividually = true, Published = true },
            new Product { Id = 5, Name = "Green Sencha Tea", Sku = "TEA-SEN", Price = 8.00m, ShortDescription = "Loose leaves, 100 g",
                FullDescription = "<p>Japanese green tea.</p>", VisibleIndividually = true, Published = true }
        });
    }

    public List<Category> Categories { get; } = new()
    {
        new Category { Id = 1, Name = "Coffee", Description = "Beans and ground coffee", DisplayOrder = 1, Published = true },
        new Category { Id = 2, Name = "Tea", Description = "Loose tea", DisplayOrder = 2, Published = true },
        new Category { Id = 3, Name = "Espresso", Description = "For espresso machines", ParentCategoryId = 1, DisplayOrder = 1, Published = true }
    };

    public List<ProductCategory> ProductCategories { get; } = new()
    {
        new ProductCategory { Id = 1, ProductId = 3, CategoryId = 3, IsFeaturedProduct = true },
        new ProductCategory { Id = 2, ProductId = 3, CategoryId = 1, DisplayOrder = 2 },
        new ProductCategory { Id = 3, ProductId = 4, CategoryId = 1, DisplayOrder = 1, IsFeaturedProduct = true },
        new ProductCategory { Id = 4, ProductId = 5, CategoryId = 2 },
        new ProductCategory { Id = 5, ProductId = 1, CategoryId = 3 }
    };

    public List<(int ProductId, string Tag)> ProductTags { get; } = new() { (5, "japan") };

    public List<Manufacturer> Manufacturers { get; } = new()
    {
        new Manufacturer { Id = 1, Name = "Albelio Roasters", DisplayOrder = 1, Published = true },
        new Manufacturer { Id = 2, Name = "Kyoto Tea House", DisplayOrder = 2, Published = true },
        new Manufacturer { Id = 3, Name = "Albelio Works" }
    };

    public List<ProductManufacturer> ProductManufacturers { get; } = new() { new ProductManufacturer { Id = 1, ProductId = 1, ManufacturerId = 3 } };

    public List<Topic> Topics { get; } = new()
    {
        new Topic { Id = 1, SystemName = "ShippingInfo", Title = "Shipping and returns", DisplayOrder = 1, Published = true },
        new Topic { Id = 2, SystemName = "AboutUs", Title = "About us", DisplayOrder = 2, Published = true }
    };

    public List<Picture> Pictures { get; } = new();

    public ConcurrentDictionary<int, byte[]> PictureBinaries { get; } = new();

    public List<ProductPicture> ProductPictures { get; } = new();

    public List<Language> Languages { get; } = new() { new Language { Id = 1, Name = "English" } };

    public List<Customer> Customers { get; } = new()
    {
        new Customer { Id = 1, Email = "admin@albelio.local" },
        new Customer { Id = 2, Email = "customer@albelio.local" }
    };

    //roles: 1 Administrators, 2 Registered
    public List<(int CustomerId, int CustomerRoleId)> CustomerRoleMappings { get; } = new() { (1, 1), (1, 2), (2, 2) };
}

public partial class ProductService
{
    private IEnumerable<Product> Visible => data.Products.Where(p => p.Published && !p.Deleted);

    /// <summary>
    /// In this stub storeId and languageId are ignored. Keywords are a case-insensitive substring
    /// test on the name, and on the descriptions or tags only when those flags are set. An empty or
    /// null category list applies no category filter.
    /// </summary>
    public Task<IList<Product>> SearchProductsAsync(int pageIndex = 0, int pageSize = int.MaxValue, IList<int> categoryIds = null,
        int storeId = 0, bool visibleIndividuallyOnly = false, string keywords = null, bool searchDescriptions = false,
        bool searchProductTags = false, int languageId = 0)
    {
        bool Holds(string text) => text?.Contains(keywords, StringComparison.OrdinalIgnoreCase) == true;
        var products = Visible.Where(p => !visibleIndividuallyOnly || p.VisibleIndividually)
            .Where(p => categoryIds == null || !categoryIds.Any()
                || data.ProductCategories.Any(pc => pc.ProductId == p.Id && categoryIds.Contains(pc.CategoryId)))
            .Where(p => string.IsNullOrEmpty(keywords) || Holds(p.Name)
                || searchDescriptions && (Holds(p.ShortDescription) || Holds(p.FullDescription))
                || searchProductTags && data.ProductTags.Any(t => t.ProductId == p.Id && Holds(t.Tag)));
        return Task.FromResult<IList<Product>>(products.Skip(pageIndex * pageSize).Take(pageSize).ToList());
    }

    /// <summary>
    /// storeId is ignored here. Featured links are ordered by DisplayOrder, and links to
    /// unpublished or deleted products are then dropped.
    /// </summary>
    public Task<IList<Product>> GetCategoryFeaturedProductsAsync(int categoryId, int storeId = 0) =>
        Task.FromResult<IList<Product>>(data.ProductCategories.Where(pc => pc.CategoryId == categoryId && pc.IsFeaturedProduct)
            .OrderBy(pc => pc.DisplayOrder).Select(pc => Visible.FirstOrDefault(p => p.Id == pc.ProductId)).Where(p => p != null).ToList());

    /// <summary>
    /// storeId is ignored. A null list counts every visible product with at least one category
    /// link, while an empty list counts none.
    /// </summary>
    public Task<int> GetNumberOfProductsInCategoryAsync(IList<int> categoryIds = null, int storeId = 0) =>
        Task.FromResult(Visible.Count(p => data.ProductCategories.Any(pc => pc.ProductId == p.Id
            && (categoryIds == null || categoryIds.Contains(pc.CategoryId)))));
}

public class CategoryService(InMemoryStore data) : ICategoryService
{
    public Task<IList<Category>> GetAllCategoriesAsync(int storeId = 0, bool showHidden = false) =>
        GetAllCategoriesAsync(null, storeId, showHidden: showHidden);

    /// <summary>
    /// storeId is ignored. Ordering by ParentCategoryId then DisplayOrder puts the seeded Coffee
    /// and Tea before Espresso, whose parent Id is 1.
    /// </summary>
    public Task<IList<Category>> GetAllCategoriesAsync(string categoryName, int storeId = 0, int pageIndex = 0, int pageSize = int.MaxValue,
        bool showHidden = false) =>
        Task.FromResult<IList<Category>>(data.Categories
            .Where(c => !c.Deleted && (showHidden || c.Published))
            .Where(c => string.IsNullOrEmpty(categoryName) || c.Name.Contains(categoryName, StringComparison.OrdinalIgnoreCase))
            .OrderBy(c => c.ParentCategoryId).ThenBy(c => c.DisplayOrder).Skip(pageIndex * pageSize).Take(pageSize).ToList());

    public Task<Category> GetCategoryByIdAsync(int categoryId) => Task.FromResult(data.Categories.FirstOrDefault(c => c.Id == categoryId));

    public Task<IList<ProductCategory>> GetProductCategoriesByProductIdAsync(int productId, bool showHidden = false) =>
        Task.FromResult<IList<ProductCategory>>(data.ProductCategories.Where(pc => pc.ProductId == productId
            && data.Categories.Any(c => c.Id == pc.CategoryId && !c.Deleted && (showHidden || c.Published))).OrderBy(pc => pc.DisplayOrder).ToList());
}

public class ManufacturerService(InMemoryStore data) : IManufacturerService
{
    public Task<IList<Manufacturer>> GetAllManufacturersAsync(string manufacturerName = "", int storeId = 0, int pageIndex = 0,
        int pageSize = int.MaxValue, bool showHidden = false) =>
        Task.FromResult<IList<Manufacturer>>(data.Manufacturers
            .Where(m => !m.Deleted && (showHidden || m.Published))
            .Where(m => string.IsNullOrEmpty(manufacturerName) || m.Name.Contains(manufacturerName, StringComparison.OrdinalIgnoreCase))
            .OrderBy(m => m.DisplayOrder).Skip(pageIndex * pageSize).Take(pageSize).ToList());

    /// <summary>
    /// showHidden is ignored here: every link is returned, even one to an unpublished manufacturer
    /// such as the seeded one with Id 3.
    /// </summary>
    public Task<IList<ProductManufacturer>> GetProductManufacturersByProductIdAsync(int productId, bool showHidden = false) =>
        Task.FromResult<IList<ProductManufacturer>>(data.ProductManufacturers.Where(pm => pm.ProductId == productId).ToList());

    public Task<Manufacturer> GetManufacturerByIdAsync(int manufacturerId) =>
        Task.FromResult(data.Manufacturers.FirstOrDefault(m => m.Id == manufacturerId));
}

public class TopicService(InMemoryStore data) : ITopicService
{
    /// <summary>
    /// storeId, ignoreAcl and onlyIncludedInTopMenu are ignored; only Published and DisplayOrder
    /// count.
    /// </summary>
    public Task<IList<Topic>> GetAllTopicsAsync(int storeId, bool ignoreAcl = false, bool showHidden = false, bool onlyIncludedInTopMenu = false) =>
        Task.FromResult<IList<Topic>>(data.Topics.Where(t => showHidden || t.Published).OrderBy(t => t.DisplayOrder).ToList());
}

public class PriceFormatter : IPriceFormatter
{
    /// <summary>
    /// The culture is fixed to en-US whatever the working currency, so 14.90 gives $14.90.
    /// </summary>
    public Task<string> FormatPriceAsync(decimal price) => Task.FromResult(price.ToString("C", CultureInfo.GetCultureInfo("en-US")));
}

/// <summary>
/// Pictures kept in the store; a picture's URL is its file under wwwroot/images/thumbs (the host does not resize)
/// </summary>
public class PictureService(InMemoryStore data, IWebHostEnvironment environment, IHttpContextAccessor httpContextAccessor) : IPictureService
{
    public Task<Picture> InsertPictureAsync(byte[] pictureBinary, string mimeType, string seoFilename)
    {
        lock (data.Pictures)
        {
            // The new Id is one above the largest so far, or 1 on an empty list. The lock keeps
            // two inserts from taking the same Id.
            var picture = new Picture { Id = data.Pictures.Select(p => p.Id).DefaultIfEmpty().Max() + 1, MimeType = mimeType, SeoFilename = seoFilename };
            data.Pictures.Add(picture);
            data.PictureBinaries[picture.Id] = pictureBinary;
            return Task.FromResult(picture);
        }
    }

    public Task<Picture> GetPictureByIdAsync(int pictureId)
    {
        lock (data.Pictures)
            return Task.FromResult(data.Pictures.FirstOrDefault(p => p.Id == pictureId));
    }

    public Task DeletePictureAsync(Picture picture)
    {
        lock (data.Pictures)
            data.Pictures.RemoveAll(p => p.Id == picture.Id);
        data.PictureBinaries.TryRemove(picture.Id, out _);
        var folder = Path.Combine(environment.WebRootPath, "images", "thumbs");
        foreach (var file in Directory.Exists(folder) ? Directory.GetFiles(folder, $"{picture.Id:0000000}_*") : Array.Empty<string>())
            File.Delete(file);
        return Task.CompletedTask;
    }

    public Task<byte[]> LoadPictureBinaryAsync(Picture picture) =>
        Task.FromResult(data.PictureBinaries.TryGetValue(picture.Id, out var binary) ? binary : Array.Empty<byte>());

    public async Task<string> GetPictureUrlAsync(int pictureId, int targetSize = 0, bool showDefaultPicture = true)
    {
        var picture = await GetPictureByIdAsync(pictureId);
        if (picture == null)
            return showDefaultPicture ? await GetDefaultPictureUrlAsync(targetSize) : string.Empty;

        // targetSize is ignored. For example, Id 12, MIME image/pjpeg and SEO name beans give
        // 0000012_beans.jpeg, which is written on first request and reused after that.
        var fileName = $"{picture.Id:0000000}_{picture.SeoFilename}.{picture.MimeType.Split('/').Last().Replace("pjpeg", "jpeg")}";
        var folder = Path.Combine(environment.WebRootPath, "images", "thumbs");
        Directory.CreateDirectory(folder);
        if (!File.Exists(Path.Combine(folder, fileName)))
            await File.WriteAllBytesAsync(Path.Combine(folder, fileName), await LoadPictureBinaryAsync(picture));
        return StoreLocation() + "images/thumbs/" + fileName;
    }

    //no default picture is shipped
    public Task<string> GetDefaultPictureUrlAsync(int targetSize = 0) => Task.FromResult(string.Empty);

    public Task<IList<Picture>> GetPicturesByProductIdAsync(int productId, int recordsToReturn = 0)
    {
        lock (data.Pictures)
            return Task.FromResult<IList<Picture>>(data.ProductPictures.Where(pp => pp.ProductId == productId).OrderBy(pp => pp.DisplayOrder)
                .Select(pp => data.Pictures.FirstOrDefault(p => p.Id == pp.PictureId)).Where(p => p != null)
                .Take(recordsToReturn > 0 ? recordsToReturn : int.MaxValue).ToList());
    }

    private string StoreLocation() => httpContextAccessor.HttpContext is { } context
        ? $"{context.Request.Scheme}://{context.Request.Host}{context.Request.PathBase}/"
        : data.Stores.First().Url;
}

/// <summary>
/// Search engine names made from the entity's name or title (the host keeps no slugs)
/// </summary>
public class UrlRecordService : IUrlRecordService
{
    /// <summary>
    /// Runs of other characters become one hyphen and hyphens at the ends are trimmed, so Espresso
    /// Roast Beans gives espresso-roast-beans.
    /// </summary>
    public static string Slug(string name) => Regex.Replace((name ?? string.Empty).ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');

    /// <summary>
    /// This always returns null here, so GetSeNameAsync falls back to a slug of the entity's name.
    /// </summary>
    public Task<string> GetActiveSlugAsync(int entityId, string entityName, int languageId) => Task.FromResult<string>(null);

    public async Task<string> GetSeNameAsync<T>(T entity, int? languageId = null, bool returnDefaultValue = true,
        bool ensureTwoPublishedLanguages = true) where T : BaseEntity
    {
        var slug = await GetActiveSlugAsync(entity.Id, typeof(T).Name, languageId ?? 0);
        if (!string.IsNullOrEmpty(slug) || !returnDefaultValue)
            return slug;
        // Without a Name or Title property the value is null and the slug is empty.
        return Slug((entity.GetType().GetProperty("Name") ?? entity.GetType().GetProperty("Title"))?.GetValue(entity) as string);
    }
}

public partial class LocalizationService
{
    /// <summary>
    /// languageId is ignored; the selected property's own value comes back untranslated.
    /// </summary>
    public Task<TPropType> GetLocalizedAsync<TEntity, TPropType>(TEntity entity, Expression<Func<TEntity, TPropType>> keySelector,
        int? languageId = null) where TEntity : BaseEntity => Task.FromResult(keySelector.Compile()(entity));
}

public partial class SettingService
{
    public Task<T> GetSettingByKeyAsync<T>(string key, T defaultValue = default, int storeId = 0, bool loadSharedValueIfNotFound = false)
    {
        // The shared store-0 value is tried only when asked for and storeId is above zero.
        var setting = Find(key.Trim().ToLowerInvariant(), storeId) ?? (loadSharedValueIfNotFound && storeId > 0 ? Find(key.Trim().ToLowerInvariant(), 0) : null);
        return Task.FromResult(setting == null ? defaultValue : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(setting.Value));
    }

    public Task SaveSettingAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0, bool clearCache = true)
        where T : ISettings, new()
    {
        var property = Property(keySelector);
        Set(Key<T>(property), property.GetValue(settings), storeId);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The settings of a type for the current store, as the container hands them in
    /// </summary>
    public static object Load(IServiceProvider services, Type settingsType)
    {
        var storeId = services.GetRequiredService<IStoreContext>().GetCurrentStoreAsync().Result.Id;
        var task = (Task)typeof(ISettingService).GetMethod(nameof(LoadSettingAsync)).MakeGenericMethod(settingsType)
            .Invoke(services.GetRequiredService<ISettingService>(), new object[] { storeId });
        return task.GetType().GetProperty("Result").GetValue(task);
    }
}

public class MemoryCacheManager(IMemoryCache cache) : IStaticCacheManager
{
    private readonly ConcurrentDictionary<string, byte> _keys = new();

    public CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] cacheKeyParameters) =>
        new(string.Format(CultureInfo.InvariantCulture, cacheKey.Key, cacheKeyParameters)) { CacheTime = cacheKey.CacheTime };

    public async Task<T> GetAsync<T>(CacheKey key, Func<Task<T>> acquire)
    {
        // A cache time of zero or less bypasses the cache and calls acquire every time.
        if (key.CacheTime <= 0)
            return await acquire();
        if (cache.TryGetValue(key.Key, out T value))
            return value;
        value = await acquire();
        cache.Set(key.Key, value, TimeSpan.FromMinutes(key.CacheTime));
        // Keys are tracked here because IMemoryCache cannot list its entries, and
        // RemoveByPrefixAsync needs that list.
        _keys[key.Key] = 0;
        return value;
    }

    public Task RemoveByPrefixAsync(string prefix, params object[] prefixParameters)
    {
        prefix = string.Format(CultureInfo.InvariantCulture, prefix, prefixParameters);
        foreach (var key in _keys.Keys.Where(k => k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
        {
            cache.Remove(key);
            _keys.TryRemove(key, out _);
        }
        return Task.CompletedTask;
    }
}

/// <summary>
/// URLs of named routes; the storefront's own pages (search, product, category, manufacturer and topic pages by their
/// search engine name), which the host does not serve, at the platform's paths
/// </summary>
public class AlbelioUrlHelper(LinkGenerator linkGenerator, IHttpContextAccessor httpContextAccessor, InMemoryStore data) : IAlbelioUrlHelper
{
    public string RouteUrl(string routeName, object values = null)
    {
        var context = httpContextAccessor.HttpContext;
        var path = context == null ? linkGenerator.GetPathByRouteValues(routeName, values) : linkGenerator.GetPathByRouteValues(context, routeName, values);
        if (path != null)
            return path;

        var routeValues = new RouteValueDictionary(values);
        routeValues.Remove("SeName", out var seName);
        // For a route name with no match, ProductSearch becomes /search and any other name becomes
        // a slash plus SeName, with the other values as a query, e.g. SeName beans and id 3 give
        // /beans?id=3.
        return QueryHelpers.AddQueryString(routeName == "ProductSearch" ? "/search" : "/" + seName,
            routeValues.Select(v => new KeyValuePair<string, string>(v.Key, v.Value?.ToString())));
    }

    public Task<string> RouteGenericUrlAsync<TEntity>(object values = null) where TEntity : BaseEntity =>
        Task.FromResult(RouteUrl(typeof(TEntity).Name, values));

    public Task<string> RouteTopicUrlAsync(string systemName) =>
        Task.FromResult(RouteUrl("TopicDetails", new { SeName = UrlRecordService.Slug(data.Topics.FirstOrDefault(t => t.SystemName == systemName)?.Title) }));
}

public class ProductModelFactory(IPriceFormatter priceFormatter) : IProductModelFactory
{
    public async Task<ProductDetailsModel> PrepareProductDetailsModelAsync(Product product) => new()
    {
        Id = product.Id,
        Name = product.Name,
        ShortDescription = product.ShortDescription,
        FullDescription = product.FullDescription,
        Sku = product.Sku,
        ProductPrice = new ProductPriceModel { Price = await priceFormatter.FormatPriceAsync(product.Price) }
    };
}

/// <summary>
/// The category page's model: the category and a page of its published products (all of them when no page size is asked)
/// </summary>
public class CatalogModelFactory(InMemoryStore data, IPriceFormatter priceFormatter) : ICatalogModelFactory
{
    public async Task<CategoryModel> PrepareCategoryModelAsync(Category category, CatalogProductsCommand command)
    {
        var model = new CategoryModel { Id = category.Id, Name = category.Name, Description = category.Description };
        var products = data.ProductCategories.Where(pc => pc.CategoryId == category.Id).OrderBy(pc => pc.DisplayOrder)
            .Select(pc => data.Products.FirstOrDefault(p => p.Id == pc.ProductId && p.Published && !p.Deleted)).Where(p => p != null);
        // A PageNumber below 1 counts as 1. PageNumber 2 with PageSize 10 skips 10 products, and a
        // null command or page size 0 returns them all.
        if (command?.PageSize > 0)
            products = products.Skip((Math.Max(command.PageNumber, 1) - 1) * command.PageSize).Take(command.PageSize);
        foreach (var product in products)
            model.CatalogProductsModel.Products.Add(new ProductOverviewModel
            {
                Id = product.Id,
                Name = product.Name,
                ShortDescription = product.ShortDescription,
                ProductPrice = new ProductPriceModel { Price = await priceFormatter.FormatPriceAsync(product.Price) }
            });
        return model;
    }
}

//the newsletter services the PDF plug-ins take in and never call
public class NewsletterServices : IEmailSender, IEmailAccountService, ITokenizer, IMessageTokenProvider, INewsLetterSubscriptionService, ICampaignService
{
}

public static class CatalogStandIns
{
    /// <summary>
    /// Registers the catalogue, media, topic, caching, URL and storefront-model services, and each settings
    /// class of the host and its plug-ins, loaded for the current store
    /// </summary>
    public static void AddCatalogStandIns(this IServiceCollection services, IEnumerable<Assembly> plugins)
    {
        services.AddMemoryCache();
        services.AddSingleton<IStaticCacheManager, MemoryCacheManager>();
        services.AddScoped<ICategoryService, CategoryService>();
        services.AddScoped<IManufacturerService, ManufacturerService>();
        services.AddScoped<ITopicService, TopicService>();
        services.AddScoped<IPriceFormatter, PriceFormatter>();
        services.AddScoped<IPictureService, PictureService>();
        services.AddScoped<IUrlRecordService, UrlRecordService>();
        services.AddScoped<IAlbelioUrlHelper, AlbelioUrlHelper>();
        services.AddScoped<IProductModelFactory, ProductModelFactory>();
        services.AddScoped<ICatalogModelFactory, CatalogModelFactory>();
        services.AddSingleton<NewsletterServices>();
        foreach (var type in typeof(NewsletterServices).GetInterfaces())
            services.AddSingleton(type, s => s.GetRequiredService<NewsletterServices>());
        foreach (var settingsType in PluginLoader.Types<ISettings>(plugins.Append(typeof(InMemoryStore).Assembly)))
            services.AddScoped(settingsType, s => SettingService.Load(s, settingsType));
    }
}

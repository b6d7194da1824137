// Stand-in for the later platform version: its catalogue, media, topic and storefront-model types and
// service interfaces that the plug-ins call (InstantSearch, MegaMenu, CProductPDF, CategoryPDF).
using System.Linq.Expressions;
using Albelio.Core;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Topics;
using Albelio.Web.Models.Catalog;

namespace Albelio.Core.Domain.Catalog
{
    public partial class Product
    {
        public string ShortDescription { get; set; }

        public string FullDescription { get; set; }

        public string Sku { get; set; }

        public decimal Price { get; set; }

        public bool VisibleIndividually { get; set; }

        public bool Published { get; set; } = true;

        public bool Deleted { get; set; }

        public int ParentGroupedProductId { get; set; }
    }

    public partial class Category : BaseEntity
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public int ParentCategoryId { get; set; }

        public int PictureId { get; set; }

        public int DisplayOrder { get; set; }

        public bool Published { get; set; }

        public bool Deleted { get; set; }
    }

    public partial class Manufacturer : BaseEntity
    {
        public string Name { get; set; }

        public int PictureId { get; set; }

        public int DisplayOrder { get; set; }

        public bool Published { get; set; }

        public bool Deleted { get; set; }
    }

    public partial class ProductCategory : BaseEntity
    {
        public int ProductId { get; set; }

        public int CategoryId { get; set; }

        public bool IsFeaturedProduct { get; set; }

        public int DisplayOrder { get; set; }
    }

    public partial class ProductManufacturer : BaseEntity
    {
        public int ProductId { get; set; }

        public int ManufacturerId { get; set; }
    }

    public partial class ProductPicture : BaseEntity
    {
        public int ProductId { get; set; }

        public int PictureId { get; set; }

        public int DisplayOrder { get; set; }
    }
}

namespace Albelio.Core.Domain.Topics
{
    public partial class Topic : BaseEntity
    {
        public string SystemName { get; set; }

        public string Title { get; set; }

        public int DisplayOrder { get; set; }

        public bool Published { get; set; }
    }
}

namespace Albelio.Core.Domain.Media
{
    public partial class Picture : BaseEntity
    {
        public string MimeType { get; set; }

        public string SeoFilename { get; set; }
    }

    public partial class MediaSettings : Albelio.Core.Configuration.ISettings
    {
        public int ProductThumbPictureSize { get; set; } = 415;

        public int ProductDetailsPictureSize { get; set; } = 550;
    }
}

namespace Albelio.Core.Domain.Localization
{
    public partial class Language : BaseEntity
    {
        public string Name { get; set; }
    }
}

namespace Albelio.Services.Catalog
{
    public partial interface IProductService
    {
        /// <summary>
        /// Published products whose name (and, if asked, descriptions or tags) hold the keywords, in the given categories
        /// </summary>
        Task<IList<Product>> SearchProductsAsync(int pageIndex = 0, int pageSize = int.MaxValue, IList<int> categoryIds = null,
            int storeId = 0, bool visibleIndividuallyOnly = false, string keywords = null, bool searchDescriptions = false,
            bool searchProductTags = false, int languageId = 0);

        Task<IList<Product>> GetCategoryFeaturedProductsAsync(int categoryId, int storeId = 0);

        Task<int> GetNumberOfProductsInCategoryAsync(IList<int> categoryIds = null, int storeId = 0);
    }

    public interface ICategoryService
    {
        Task<IList<Category>> GetAllCategoriesAsync(int storeId = 0, bool showHidden = false);

        Task<IList<Category>> GetAllCategoriesAsync(string categoryName, int storeId = 0, int pageIndex = 0, int pageSize = int.MaxValue,
            bool showHidden = false);

        Task<Category> GetCategoryByIdAsync(int categoryId);

        Task<IList<ProductCategory>> GetProductCategoriesByProductIdAsync(int productId, bool showHidden = false);
    }

    public interface IManufacturerService
    {
        Task<IList<Manufacturer>> GetAllManufacturersAsync(string manufacturerName = "", int storeId = 0, int pageIndex = 0,
            int pageSize = int.MaxValue, bool showHidden = false);

        Task<IList<ProductManufacturer>> GetProductManufacturersByProductIdAsync(int productId, bool showHidden = false);

        Task<Manufacturer> GetManufacturerByIdAsync(int manufacturerId);
    }

    public interface IPriceFormatter
    {
        Task<string> FormatPriceAsync(decimal price);
    }
}

namespace Albelio.Services.Topics
{
    public interface ITopicService
    {
        Task<IList<Topic>> GetAllTopicsAsync(int storeId, bool ignoreAcl = false, bool showHidden = false, bool onlyIncludedInTopMenu = false);
    }
}

namespace Albelio.Services.Media
{
    public interface IPictureService
    {
        Task<Picture> InsertPictureAsync(byte[] pictureBinary, string mimeType, string seoFilename);

        Task<Picture> GetPictureByIdAsync(int pictureId);

        Task DeletePictureAsync(Picture picture);

        Task<byte[]> LoadPictureBinaryAsync(Picture picture);

        /// <summary>
        /// The URL of the picture (written under wwwroot/images/thumbs); of the default picture when it is missing and asked for
        /// </summary>
        Task<string> GetPictureUrlAsync(int pictureId, int targetSize = 0, bool showDefaultPicture = true);

        Task<string> GetDefaultPictureUrlAsync(int targetSize = 0);

        Task<IList<Picture>> GetPicturesByProductIdAsync(int productId, int recordsToReturn = 0);
    }
}

namespace Albelio.Services.Localization
{
    public partial interface ILocalizationService
    {
        /// <summary>
        /// The localized value of an entity's property (the host holds no translations: the property's own value)
        /// </summary>
        Task<TPropType> GetLocalizedAsync<TEntity, TPropType>(TEntity entity, Expression<Func<TEntity, TPropType>> keySelector,
            int? languageId = null) where TEntity : BaseEntity;
    }
}

namespace Albelio.Web.Models.Catalog
{
    public partial record ProductPriceModel
    {
        public string Price { get; set; }
    }

    public partial record ProductDetailsModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string ShortDescription { get; set; }

        public string FullDescription { get; set; }

        public string Sku { get; set; }

        public ProductPriceModel ProductPrice { get; set; } = new();
    }

    public partial record ProductOverviewModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string ShortDescription { get; set; }

        public ProductPriceModel ProductPrice { get; set; } = new();
    }

    public partial record CatalogProductsModel
    {
        public IList<ProductOverviewModel> Products { get; set; } = new List<ProductOverviewModel>();
    }

    public partial record CatalogProductsCommand
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }
    }

    public partial record CategoryModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public CatalogProductsModel CatalogProductsModel { get; set; } = new();
    }
}

namespace Albelio.Web.Factories
{
    public interface IProductModelFactory
    {
        Task<ProductDetailsModel> PrepareProductDetailsModelAsync(Product product);
    }

    public interface ICatalogModelFactory
    {
        Task<CategoryModel> PrepareCategoryModelAsync(Category category, CatalogProductsCommand command);
    }
}

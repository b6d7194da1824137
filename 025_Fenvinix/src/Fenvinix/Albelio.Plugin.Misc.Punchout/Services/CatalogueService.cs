/*
 * Looks up catalogue data for punchout: resolves products from a request's ID or SKU, builds
 * storefront URLs from SEO names, and picks a category for a product. Lookups that find nothing
 * give null, 0 or a fallback path. The SEO name and URL methods catch exceptions and log them,
 * while the product and category lookups let exceptions pass to the caller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Albelio.Core;
using Albelio.Core.Domain.Catalog;
using Albelio.Services.Catalog;
using Albelio.Services.Seo;

namespace Albelio.Plugin.Misc.Punchout.Services
{
    public class CatalogueService : ICatalogueService
    {
        private readonly IProductService _productService;
        private readonly IUrlRecordService _urlRecordService;
        private readonly IWebHelper _webHelper;
        private readonly ICategoryService _categoryService;
        private readonly IManufacturerService _manufacturerService;
        private readonly ILogger<CatalogueService> _logger;

        public CatalogueService(
            IProductService productService,
            IUrlRecordService urlRecordService,
            IWebHelper webHelper,
            ICategoryService categoryService,
            IManufacturerService manufacturerService,
            ILogger<CatalogueService> logger)
        {
            _productService = productService;
            _urlRecordService = urlRecordService;
            _webHelper = webHelper;
            _categoryService = categoryService;
            _manufacturerService = manufacturerService;
            _logger = logger;
        }

        /// <summary>
        /// Tries the active slug for language 0 first, then the general SEO name lookup with its
        /// default value. If both come back empty or an exception is thrown, it falls back to
        /// "product/" followed by the product ID.
        /// </summary>
        public async Task<string> GetProductSeNameAsync(Product product)
        {
            try
            {
                // First try to get active SEO name
                var seName = await _urlRecordService.GetActiveSlugAsync(product.Id, "Product", 0);
                
                if (!string.IsNullOrEmpty(seName))
                    return seName;

                // Fallback to generic SEO name extraction
                var genericSeName = await _urlRecordService.GetSeNameAsync(product, returnDefaultValue: true, ensureTwoPublishedLanguages: true);
                
                if (!string.IsNullOrEmpty(genericSeName))
                    return genericSeName;

                // Last resort - just use product ID
                return $"product/{product.Id}";
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Punchout: error getting SEO name for product {ProductId}", product.Id);
                return $"product/{product.Id}";
            }
        }

        /// <summary>
        /// Gives null for an empty SKU, or for a product that is missing, deleted or unpublished.
        /// Otherwise it joins the store location and the SEO name with exactly one slash, because
        /// any trailing slash on the location is trimmed first.
        /// </summary>
        public async Task<string> GetProductUrlBySkuAsync(string sku)
        {
            try
            {
                if (string.IsNullOrEmpty(sku))
                    return null;

                var product = await _productService.GetProductBySkuAsync(sku);

                if (product == null || product.Deleted || !product.Published)
                    return null;

                var seName = await GetProductSeNameAsync(product);
                var storeLocation = _webHelper.GetStoreLocation();
                return $"{storeLocation.TrimEnd('/')}/{seName}";
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Punchout: error getting product URL by SKU '{Sku}'", sku);
                return null;
            }
        }

        /// <summary>
        /// The ID wins over the SKU. A non-numeric ID is skipped, and a deleted product found by ID
        /// falls through to the SKU lookup. Unlike the URL lookup, this method does not require the
        /// product to be published.
        /// </summary>
        public async Task<Product> FindProductAsync(string productId, string sku)
        {
            // Try by ID first
            if (!string.IsNullOrEmpty(productId) && int.TryParse(productId, out var id))
            {
                var productById = await _productService.GetProductByIdAsync(id);
                if (productById != null && !productById.Deleted)
                {
                    return productById;
                }
            }

            // Try by SKU
            if (!string.IsNullOrEmpty(sku))
            {
                var productBySku = await _productService.GetProductBySkuAsync(sku);
                if (productBySku != null && !productBySku.Deleted)
                {
                    return productBySku;
                }
            }

            _logger.LogDebug("Punchout: product not found by id '{ProductId}' or sku '{Sku}'", productId, sku);
            
            return null;
        }

        /// <summary>
        /// Returns the category of the first mapping the category service gives for the product. If
        /// there is none and the product belongs to a grouped product, the parent's first mapping
        /// is used instead. When neither has a mapping, the result is 0.
        /// </summary>
        public async Task<int> GetCategoryIdAsync(Product product)
        {
            // Try product's own category first
            var categoryIds = await _categoryService.GetProductCategoriesByProductIdAsync(product.Id, true);
            if (categoryIds.Any())
            {
                return categoryIds.First().CategoryId;
            }

            // If product is part of a grouped product, try the parent's category
            if (product.ParentGroupedProductId > 0)
            {
                var parentCategoryIds = await _categoryService.GetProductCategoriesByProductIdAsync(product.ParentGroupedProductId, true);
                if (parentCategoryIds.Any())
                {
                    return parentCategoryIds.First().CategoryId;
                }
            }

            return 0;
        }
    }
}

/*
 * Looks up products by id and counts the published, non-deleted products linked to categories.
 */
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;

namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Product service
    /// </summary>
    public partial class ProductService : IProductService
    {
        private readonly IRepository<ProductCategory> _productCategoryRepository;
        private readonly IRepository<Product> _productRepository;

        public ProductService(IRepository<ProductCategory> productCategoryRepository, IRepository<Product> productRepository)
        {
            this._productCategoryRepository = productCategoryRepository;
            this._productRepository = productRepository;
        }

        public virtual Product GetProductById(int productId)
        {
            // An id of 0 returns null without running a query.
            if (productId == 0)
                return null;
            return _productRepository.GetById(productId);
        }

        /// <summary>
        /// Changes the caller's list in place by removing a 0 from it. For example, {0,3,5} becomes
        /// {3,5}. A null or empty list counts products across all categories.
        /// </summary>
        public virtual int GetCategoryProductNumber(IList<int> categoryIds = null, int storeId = 0)
        {
            //validate "categoryIds" parameter
            if (categoryIds != null && categoryIds.Contains(0))
                categoryIds.Remove(0);

            var query = _productCategoryRepository.Table.Where(pc => pc.Product.Published && !pc.Product.Deleted);
            if (categoryIds != null && categoryIds.Any())
                query = query.Where(pc => categoryIds.Contains(pc.CategoryId));
            // Distinct counts a product once even when it is in several of the requested
            // categories. A product in both category 3 and category 5 adds 1.
            return query.Select(pc => pc.ProductId).Distinct().Count();
        }
    }
}

using System.Collections.Generic;
using Albelio.Core.Domain.Catalog;

namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Product service
    /// </summary>
    public partial interface IProductService
    {
        /// <summary>
        /// Gets the number of published products in the given categories
        /// </summary>
        int GetCategoryProductNumber(IList<int> categoryIds = null, int storeId = 0);

        Product GetProductById(int productId);
    }
}

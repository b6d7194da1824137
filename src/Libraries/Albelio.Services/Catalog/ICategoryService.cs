using System.Collections.Generic;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Maps;

namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Category service
    /// </summary>
    public partial interface ICategoryService
    {
        /// <summary>
        /// Gets the places of the maps page, only the published ones where asked
        /// </summary>
        IList<Map> GetMapsByOnly(bool onlyPublished);

        /// <summary>
        /// Gets the subcategories of a category (0 = the top categories): published ones unless showHidden, not deleted
        /// </summary>
        IList<Category> GetAllCategoriesByParentCategoryId(int parentCategoryId, bool showHidden = false);
    }
}

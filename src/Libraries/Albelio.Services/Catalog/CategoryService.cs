/*
 * Reads maps and child categories from their repositories. Each list is filtered by visibility and
 * ordered by display order, with Id breaking ties.
 */
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Maps;

namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Category service
    /// </summary>
    public partial class CategoryService : ICategoryService
    {
        private readonly IRepository<Map> _mapRepository;
        private readonly IRepository<Category> _categoryRepository;

        public CategoryService(IRepository<Map> mapRepository, IRepository<Category> categoryRepository)
        {
            this._mapRepository = mapRepository;
            this._categoryRepository = categoryRepository;
        }

        /// <summary>
        /// When onlyPublished is false, every map is returned whether published or not. Two maps
        /// with DisplayOrder 1 come back in ascending Id.
        /// </summary>
        public virtual IList<Map> GetMapsByOnly(bool onlyPublished)
        {
            var query = _mapRepository.Table;
            if (onlyPublished)
                query = query.Where(m => m.Published);
            return query.OrderBy(m => m.DisplayOrder).ThenBy(m => m.Id).ToList();
        }

        /// <summary>
        /// Deleted categories are always excluded. showHidden only removes the published filter.
        /// </summary>
        public virtual IList<Category> GetAllCategoriesByParentCategoryId(int parentCategoryId, bool showHidden = false)
        {
            var query = _categoryRepository.Table.Where(c => c.ParentCategoryId == parentCategoryId && !c.Deleted);
            if (!showHidden)
                query = query.Where(c => c.Published);
            return query.OrderBy(c => c.DisplayOrder).ThenBy(c => c.Id).ToList();
        }
    }
}

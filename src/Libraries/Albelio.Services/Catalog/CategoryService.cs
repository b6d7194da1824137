using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Maps;

namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Category service
    /// </summary>
    public partial class CategoryService : ICategoryService
    {
        private readonly IRepository<Map> _mapRepository;

        public CategoryService(IRepository<Map> mapRepository)
        {
            this._mapRepository = mapRepository;
        }

        public virtual IList<Map> GetMapsByOnly(bool onlyPublished)
        {
            var query = _mapRepository.Table;
            if (onlyPublished)
                query = query.Where(m => m.Published);
            return query.OrderBy(m => m.DisplayOrder).ThenBy(m => m.Id).ToList();
        }
    }
}

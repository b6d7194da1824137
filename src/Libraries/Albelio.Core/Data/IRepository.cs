/*
 * Data access contract for one entity type: lookup by id, single and batch insert, update and
 * delete, plus two queryable views of its table.
 */
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Core.Data
{
    /// <summary>
    /// Repository of an entity
    /// </summary>
    public partial interface IRepository<T> where T : BaseEntity
    {
        T GetById(object id);

        void Insert(T entity);

        void Insert(IEnumerable<T> entities);

        void Update(T entity);

        void Update(IEnumerable<T> entities);

        void Delete(T entity);

        void Delete(IEnumerable<T> entities);

        IQueryable<T> Table { get; }

        IQueryable<T> TableNoTracking { get; }
    }
}

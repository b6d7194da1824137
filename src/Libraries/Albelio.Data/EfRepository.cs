/*
 * A generic repository over one entity set of an IDbContext. Every write method ends with
 * SaveChanges, so each call commits by itself. Reads go through Table, which tracks results, or
 * TableNoTracking, which does not. The set is taken from the context on first use and then reused.
 * SaveChanges saves the whole context, so it also commits pending changes made to other entities
 * through the same context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;

namespace Albelio.Data
{
    /// <summary>
    /// Entity Framework repository
    /// </summary>
    public partial class EfRepository<T> : IRepository<T> where T : BaseEntity
    {
        private readonly IDbContext _context;
        private IDbSet<T> _entities;

        public EfRepository(IDbContext context)
        {
            this._context = context;
        }

        /// <summary>
        /// Fetched from the context on first access and cached for the life of this instance.
        /// </summary>
        protected virtual IDbSet<T> Entities => _entities ?? (_entities = _context.Set<T>());

        public virtual T GetById(object id)
        {
            // Find looks among entities the context already tracks before it queries the store,
            // and returns null when nothing matches.
            return Entities.Find(id);
        }

        public virtual void Insert(T entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            Entities.Add(entity);
            _context.SaveChanges();
        }

        public virtual void Insert(IEnumerable<T> entities)
        {
            if (entities == null)
                throw new ArgumentNullException(nameof(entities));
            foreach (var entity in entities)
                Entities.Add(entity);
            _context.SaveChanges();
        }

        public virtual void Update(T entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            // Only saves. The entity has to be tracked by the same context, whose change tracking
            // detects the edits to it.
            _context.SaveChanges();
        }

        public virtual void Update(IEnumerable<T> entities)
        {
            if (entities == null)
                throw new ArgumentNullException(nameof(entities));
            _context.SaveChanges();
        }

        public virtual void Delete(T entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            Entities.Remove(entity);
            _context.SaveChanges();
        }

        public virtual void Delete(IEnumerable<T> entities)
        {
            if (entities == null)
                throw new ArgumentNullException(nameof(entities));
            // ToList copies the sequence first, so a sequence that is itself a query over this set
            // is read in full before any entity is removed.
            foreach (var entity in entities.ToList())
                Entities.Remove(entity);
            _context.SaveChanges();
        }

        public virtual IQueryable<T> Table => Entities;

        /// <summary>
        /// For read-only queries. The results are not tracked, so changes made to them are not
        /// picked up by a later Update.
        /// </summary>
        public virtual IQueryable<T> TableNoTracking => Entities.AsNoTracking();
    }
}

/*
 * Manages supplier records through one repository and an event publisher. Each write goes through
 * the repository and then raises the matching entity event. The admin listing filters by language
 * and a case-insensitive title keyword and pages over projected view models sorted by descending
 * Number. The public listing keeps only active, published suppliers sorted by ascending Number, so
 * the two listings show Number in opposite orders. No state is shared between calls.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Seo;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Domain.Supplier;
using Albelio.Services.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.Supplier
{
    public class SupplierService : ISupplierService
    {
        #region Fields


        private readonly IRepository<Core.Domain.Supplier.Supplier> _supplierRepository;
        private readonly IEventPublisher _eventPublisher;
        #endregion

        #region Ctor
        public SupplierService(IRepository<Core.Domain.Supplier.Supplier> supplierRepository,
            IEventPublisher eventPublisher)
        {

            this._supplierRepository = supplierRepository;
            this._eventPublisher = eventPublisher;

        }
        #endregion

        #region Supplier

        /// <summary>
        /// Deletes a supplier
        /// </summary>
        /// <param name="item">Supplier</param>

        public virtual void DeleteSupplier(Core.Domain.Supplier.Supplier item)
        {
            // A null supplier throws before the delete and before any event.
            if (item == null)
                throw new ArgumentNullException("item");

            _supplierRepository.Delete(item);

            // The deletion event is raised only after the repository delete returns.
            _eventPublisher.EntityDeleted(item);
        }

        public virtual Core.Domain.Supplier.Supplier GetSupplierById(int id)
        {
            // An id of 0 returns null without a lookup.
            if (id == 0)
                return null;

            return _supplierRepository.GetById(id);
        }

        public virtual IPagedList<SupplierViewModel> GetAllSupplier(string keywork,
            int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _supplierRepository.Table;

            // The language filter applies only when languageId is greater than 0.
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);
            // The title match is case-insensitive because both sides are lowercased; a null or
            // whitespace-only keyword skips it.
            if (!string.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // This listing sorts by Number from highest to lowest, for example 5, 3, 1, while the
            // public listing below sorts from lowest to highest.
            query = query.OrderByDescending(n => n.Number);

            var model = query.Select(t => new SupplierViewModel
            {
                CreateDate = t.CreateDate,
                Id = t.Id,
                IsActive = t.IsActive,
                LanguageId = t.LanguageId,
                Number = t.Number,
                PictureId = t.PictureId,
                Published = t.Published,
                Title = t.Title,
                LinkUrl = t.LinkUrl,
                Language = t.Language,
            });

            // Paging is applied to the projected, sorted query; the defaults are page 0 with a
            // page size of int.MaxValue.
            return new PagedList<SupplierViewModel>(model, pageIndex, pageSize);
        }

        public virtual IList<SupplierViewModel> GetAllSupplierPublish(int languageId = 0)
        {
            // Only suppliers that are both active and published are returned.
            var query = _supplierRepository.Table.Where(x => x.IsActive && x.Published);
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);
            // Ascending Number here, so Number 1 is listed first.
            query = query.OrderBy(n => n.Number);


            var model = query.Select(t => new SupplierViewModel
            {
                CreateDate = t.CreateDate,
                Id = t.Id,
                IsActive = t.IsActive,
                LanguageId = t.LanguageId,
                Number = t.Number,
                PictureId = t.PictureId,
                Published = t.Published,
                Title = t.Title,
                LinkUrl = t.LinkUrl,
                Language = t.Language,
            });

            // The query is executed here and the results are returned as a list.
            return model.ToList();

        }

        /// <summary>
        /// Inserts a supplier
        /// </summary>
        /// <param name="model">Supplier</param>

        public virtual void InsertSupplier(Core.Domain.Supplier.Supplier model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _supplierRepository.Insert(model);


            // The insert event is raised only after a successful insert.
            _eventPublisher.EntityInserted(model);

        }

        /// <summary>
        /// Updates the supplier
        /// </summary>
        /// <param name="model">Supplier</param>
        public virtual void UpdateSupplier(Core.Domain.Supplier.Supplier model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _supplierRepository.Update(model);

            // Subscribers are told of the update only after the repository update returns.
            _eventPublisher.EntityUpdated(model);
        }

        #endregion

    }
}

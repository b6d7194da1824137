/*
 * Manages partner records through one repository and an event publisher. Insert, update and delete
 * write through the repository before raising the matching entity event. The admin listing applies
 * an optional language filter and a case-insensitive title filter, sorts by newest creation date
 * and returns a paged list of view models. The public listing returns only active, published
 * partners, sorted by ascending Number. The methods share no state beyond the injected
 * dependencies.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Partner;
using Albelio.Core.Domain.Seo;
using Albelio.Core.Domain.Stores;
using Albelio.Services.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.Partner
{
    public class PartnerService : IPartnerService
    {
        #region Fields


        private readonly IRepository<Core.Domain.Partner.Partner> _partnerRepository;
        private readonly IEventPublisher _eventPublisher;
        #endregion

        #region Ctor
        public PartnerService(IRepository<Core.Domain.Partner.Partner> partnerRepository,
            IEventPublisher eventPublisher)
        {

            this._partnerRepository = partnerRepository;
            this._eventPublisher = eventPublisher;

        }
        #endregion

        #region Partner

        /// <summary>
        /// Deletes a partner
        /// </summary>
        /// <param name="item">Partner</param>

        public virtual void DeletePartner(Core.Domain.Partner.Partner item)
        {
            // A null partner throws before the repository is called.
            if (item == null)
                throw new ArgumentNullException("item");

            _partnerRepository.Delete(item);

            // Subscribers are notified only once the delete has returned.
            _eventPublisher.EntityDeleted(item);
        }

        public virtual Core.Domain.Partner.Partner GetPartnerById(int id)
        {
            // An id of 0 means "none" and returns null without a repository call.
            if (id == 0)
                return null;

            return _partnerRepository.GetById(id);
        }

        public virtual IPagedList<PartnerViewModel> GetAllPartner(string keywork,
            int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _partnerRepository.Table;

            // A languageId of 0 or less leaves every language in the result.
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);
            // Whitespace-only keywords are ignored. Otherwise the match is a lowercased substring
            // test, so "ACME" matches a title containing "acme".
            if (!string.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // Sorting happens before paging, so page 0 holds the most recently created partners.
            query = query.OrderByDescending(n => n.CreateDate);

            var model = query.Select(t => new PartnerViewModel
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

            // By default this is page 0 with a page size of int.MaxValue.
            return new PagedList<PartnerViewModel>(model, pageIndex, pageSize);
        }

        public virtual IList<PartnerViewModel> GetAllPartnerPublish(int languageId = 0)
        {
            // Inactive or unpublished partners are excluded before any other filter.
            var query = _partnerRepository.Table.Where(x => x.IsActive && x.Published);
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);
            // Ascending Number decides the public order: Number 1 comes before Number 3.
            query = query.OrderBy(n => n.Number);


            var model = query.Select(t => new PartnerViewModel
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

            // Execution of the composed query is deferred until this call.
            return model.ToList();

        }

        /// <summary>
        /// Inserts a partner
        /// </summary>
        /// <param name="model">Partner</param>

        public virtual void InsertPartner(Core.Domain.Partner.Partner model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _partnerRepository.Insert(model);
            // The insert event follows the insert, so a failed insert raises no event.
            _eventPublisher.EntityInserted(model);
        }

        /// <summary>
        /// Updates the partner
        /// </summary>
        /// <param name="model">Partner</param>
        public virtual void UpdatePartner(Core.Domain.Partner.Partner model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _partnerRepository.Update(model);
            // The update event is raised only after Update returns.
            _eventPublisher.EntityUpdated(model);

        }

        #endregion

    }
}

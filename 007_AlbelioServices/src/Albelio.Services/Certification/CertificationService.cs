/*
 * Stores and lists certification items through one repository. Insert, update and delete each
 * write through the repository first and then publish the matching entity event, so subscribers
 * hear only about writes that returned without throwing. The read methods either fetch by id or
 * build a filtered IQueryable over the table. The admin listing sorts by start date and wraps the
 * query in a paged list. The public listing keeps only published rows and projects them into view
 * models. The injected dependencies are the only state the methods share, and the methods need no
 * particular call order.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Certification;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Seo;
using Albelio.Core.Domain.Stores;
using Albelio.Services.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.Certification
{
    public class CertificationService : ICertificationService
    {
        #region Fields
        /// <summary>
        /// Every read and write of certification items in this service goes through this
        /// repository.
        /// </summary>
        private readonly IRepository<CertificationItem> _certificationServiceItemRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        private readonly IEventPublisher _eventPublisher;
        #endregion

        #region Ctor
        public CertificationService(IRepository<CertificationItem> certificationServiceItemRepository,
            IRepository<StoreMapping> storeMappingRepository,
            CatalogSettings catalogSettings,
            IEventPublisher eventPublisher)
        {
            this._certificationServiceItemRepository = certificationServiceItemRepository;
            this._storeMappingRepository = storeMappingRepository;
            this._catalogSettings = catalogSettings;
            this._eventPublisher = eventPublisher;


        }
        #endregion

        #region Certification

        /// <summary>
        /// Deletes a certification
        /// </summary>
        /// <param name="newsItem">Certification item</param>
        public virtual void DeleteCertification(CertificationItem newsItem)
        {
            // A null item throws before the repository is touched, so no event is raised for it.
            if (newsItem == null)
                throw new ArgumentNullException("newsItem");

            _certificationServiceItemRepository.Delete(newsItem);

            // This runs only after Delete returns, so a failed delete never reaches event
            // subscribers.
            _eventPublisher.EntityDeleted(newsItem);
        }
        /// <summary>
        /// Gets a certification
        /// </summary>
        /// <param name="newsId">The certification identifier</param>
        /// <returns>Certification</returns>
        public virtual CertificationItem GetCertificationById(int newsId)
        {
            // An id of 0 returns null without a lookup; every other value, including a negative
            // one, goes to GetById.
            if (newsId == 0)
                return null;

            return _certificationServiceItemRepository.GetById(newsId);
        }

        public virtual IList<CertificationItem> GetCertificationByIds(int[] newsIds)
        {
            var query = _certificationServiceItemRepository.Table;
            // Each matching row is returned once, even if its id appears twice in the array. Ids
            // with no row are skipped. No ordering is applied, so the result order is not tied to
            // the array order.
            return query.Where(p => newsIds.Contains(p.Id)).ToList();
        }


        public virtual IPagedList<CertificationItem> GetAllCertification(int languageId = 0, int storeId = 0,
           int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false)
        {
            var keywork = "";
            var query = _certificationServiceItemRepository.Table;
            // A languageId of 0 or less leaves out the language filter, so items in every language
            // are listed.
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);
            if (!string.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // The newest start date comes first. Sorting before the paged list is built keeps page
            // boundaries the same across calls.
            query = query.OrderByDescending(n => n.StartDateUtc);

            // The defaults ask for page 0 with a page size of int.MaxValue.
            return new PagedList<CertificationItem>(query, pageIndex, pageSize);
        }
        /// <summary>
        /// Inserts a certification
        /// </summary>
        /// <param name="news">Certification item</param>
        public virtual void InsertCertification(CertificationItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _certificationServiceItemRepository.Insert(news);

            //event notification
            _eventPublisher.EntityInserted(news);
        }

        /// <summary>
        /// Updates the certification
        /// </summary>
        /// <param name="news">Certification item</param>
        public virtual void UpdateCertification(CertificationItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _certificationServiceItemRepository.Update(news);

            //event notification
            _eventPublisher.EntityUpdated(news);
        }
        public virtual IList<CertificationViewModel> GetAllCertificationPublic(int languageId = 0)
        {
            // Unpublished items are dropped before the optional language filter. Unlike the admin
            // listing, no sort is applied here.
            var query = _certificationServiceItemRepository.Table.Where(x => x.Published);
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            // The projection is part of the query chain, so it is applied together with the
            // filters when ToList executes it.
            var model = query.Select(t => new CertificationViewModel
            {
                LanguageId = t.LanguageId,
                Published = t.Published,
                Title = t.Title,
                Language = t.Language,
                MetaDescription = t.MetaDescription,
                MetaKeywords = t.MetaKeywords,
                MetaTitle = t.MetaTitle,
                Full = t.Full,
                CreatedOnUtc = t.CreatedOnUtc
            });

            return model.ToList();

        }
        #endregion

    }
}

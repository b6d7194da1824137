/*
 * Manages main contractor items in a single repository: it adds, changes and removes them, and
 * notifies the event publisher after each change. A null item passed to a write method throws
 * ArgumentNullException before anything else happens, and the event follows the repository call,
 * so a repository call that fails raises no event. Reads are LINQ queries on the repository table,
 * filtered by language only when the language id is positive. The public listing maps published
 * items to view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Security;
using Albelio.Core.Domain.Service;
using Albelio.Services.Events;
using Albelio.Core.Domain.Stores;
namespace Albelio.Services.Service
{
    /// <summary>
    /// Main contractor service
    /// </summary>
    public class ServiceMainContractorService : IServiceMainContractorService
    {
        #region Fields

        /// <summary>
        /// Holds every main contractor item read or written here, and all queries start from its
        /// Table.
        /// </summary>
        private readonly IRepository<ServiceMainContractorItem> _serviceMainContractorItemRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        /// <summary>
        /// Is called with EntityInserted, EntityUpdated or EntityDeleted after the repository call
        /// for that change.
        /// </summary>
        private readonly IEventPublisher _eventPublisher;
        #endregion

        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="serviceMainContractorItemRepository">Main contractor item repository</param>
        /// <param name="storeMappingRepository">Store mapping repository</param>
        /// <param name="catalogSettings">Catalog settings</param>
        /// <param name="eventPublisher">Event publisher</param>
        public ServiceMainContractorService(IRepository<ServiceMainContractorItem> serviceMainContractorItemRepository,
            IRepository<StoreMapping> storeMappingRepository, CatalogSettings catalogSettings, IEventPublisher eventPublisher)
        {
            this._serviceMainContractorItemRepository = serviceMainContractorItemRepository;
            this._storeMappingRepository = storeMappingRepository;
            this._catalogSettings = catalogSettings;
            this._eventPublisher = eventPublisher;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Deletes through the repository, then raises EntityDeleted. A null argument throws before
        /// either call.
        /// </summary>
        public virtual void DeleteService(ServiceMainContractorItem newsItem)
        {
            if (newsItem == null)
                throw new ArgumentNullException("newsItem");

            _serviceMainContractorItemRepository.Delete(newsItem);

            //event notification
            _eventPublisher.EntityDeleted(newsItem);
        }
        /// <summary>
        /// Returns null for id 0 without a lookup. Any other id, even a negative one, is looked up
        /// with GetById.
        /// </summary>
        public virtual ServiceMainContractorItem GetServiceById(int newsId)
        {
            if (newsId == 0)
                return null;

            return _serviceMainContractorItemRepository.GetById(newsId);
        }

        /// <summary>
        /// Fetches the rows whose Id is listed in newsIds. Each row appears once however often its
        /// id repeats, an empty array returns an empty list, and the order is not set.
        /// </summary>
        public virtual IList<ServiceMainContractorItem> GetServiceByIds(int[] newsIds)
        {

            var query = _serviceMainContractorItemRepository.Table;
            return query.Where(p => newsIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// Pages through items ordered by StartDateUtc, newest first. The defaults request page 0
        /// with pageSize int.MaxValue, which in practice means the whole result.
        /// </summary>
        public virtual IPagedList<ServiceMainContractorItem> GetAllService(int languageId = 0, int storeId = 0,
          int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false)
        {
            var keywork = "";
            var news = _serviceMainContractorItemRepository.Table;
            // The language filter applies only when languageId is above 0. Otherwise all languages
            // are returned.
            if (languageId > 0)
                news = news.Where(n => languageId == n.LanguageId);
            if (!string.IsNullOrWhiteSpace(keywork))
                news = news.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // Ordering precedes paging, so each page holds consecutive items in date order.
            news = news.OrderByDescending(n => n.StartDateUtc);
            return new PagedList<ServiceMainContractorItem>(news, pageIndex, pageSize);
        }
        /// <summary>
        /// Inserts through the repository, then raises EntityInserted. A null argument throws
        /// first.
        /// </summary>
        public virtual void InsertService(ServiceMainContractorItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _serviceMainContractorItemRepository.Insert(news);

            //event notification
            _eventPublisher.EntityInserted(news);
        }
        /// <summary>
        /// Updates through the repository, then raises EntityUpdated. A null argument throws first.
        /// </summary>
        public virtual void UpdateService(ServiceMainContractorItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _serviceMainContractorItemRepository.Update(news);

            //event notification
            _eventPublisher.EntityUpdated(news);
        }

        /// <summary>
        /// Produces view models for published items, narrowed to one language when languageId is
        /// positive.
        /// </summary>
        public virtual IList<ServiceMainContractorViewModel> GetAllServicePublic(int languageId = 0)
        {
            var re = from x in _serviceMainContractorItemRepository.Table
                     where x.Published
                     select x;

            // Same rule as GetAllService: a languageId of 0 or less keeps every language.
            if (languageId > 0)
                re = re.Where(n => languageId == n.LanguageId);

            // Copies Title, the meta fields, Language, Full and CreatedOnUtc. Published is always
            // true in the result because of the filter above.
            var query = from t in re
                        select new ServiceMainContractorViewModel
                        {
                            LanguageId = t.LanguageId,
                            Published = t.Published,
                            Title = t.Title,
                            MetaDescription = t.MetaDescription,
                            MetaKeywords = t.MetaKeywords,
                            MetaTitle = t.MetaTitle,
                            Language = t.Language,
                            Full = t.Full,
                            CreatedOnUtc = t.CreatedOnUtc,
                        }
                        ;
            // ToList is what sends the query to the repository. No sort is applied to this list.
            return query.ToList();
        }
        #endregion
    }


}

/*
 * Stores, loads and lists general contractor items through one repository, and raises an entity
 * event after each insert, update or delete. Each write method rejects a null item with
 * ArgumentNullException, calls the repository, and only then publishes the matching event, so a
 * repository call that throws publishes nothing. The read methods build LINQ queries over the
 * repository table and filter by language only when a positive language id is given.
 * GetAllServicePublic returns published items as view models rather than as entities.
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
    /// General contractor service
    /// </summary>
    public class ServiceGeneralContractorService : IServiceGeneralContractorService
    {
        #region Fields

        /// <summary>
        /// Every item read or written here goes through this repository, and all queries start from
        /// its Table.
        /// </summary>
        private readonly IRepository<ServiceGeneralContractorItem> _serviceGeneralContractorItemRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        /// <summary>
        /// Receives EntityInserted, EntityUpdated and EntityDeleted after the matching repository
        /// call returns.
        /// </summary>
        private readonly IEventPublisher _eventPublisher;
        #endregion

        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="serviceGeneralContractorItemRepository">General contractor item repository</param>
        /// <param name="storeMappingRepository">Store mapping repository</param>
        /// <param name="catalogSettings">Catalog settings</param>
        /// <param name="eventPublisher">Event publisher</param>
        public ServiceGeneralContractorService(IRepository<ServiceGeneralContractorItem> serviceGeneralContractorItemRepository,
            IRepository<StoreMapping> storeMappingRepository, CatalogSettings catalogSettings, IEventPublisher eventPublisher)
        {
            this._serviceGeneralContractorItemRepository = serviceGeneralContractorItemRepository;
            this._storeMappingRepository = storeMappingRepository;
            this._catalogSettings = catalogSettings;
            this._eventPublisher = eventPublisher;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Removes the item and then publishes EntityDeleted for it. A null item throws before
        /// either step runs.
        /// </summary>
        public virtual void DeleteService(ServiceGeneralContractorItem newsItem)
        {
            if (newsItem == null)
                throw new ArgumentNullException("newsItem");

            _serviceGeneralContractorItemRepository.Delete(newsItem);

            //event notification
            _eventPublisher.EntityDeleted(newsItem);
        }
        /// <summary>
        /// An id of 0 returns null without querying. Any other value, including a negative one, is
        /// passed to GetById.
        /// </summary>
        public virtual ServiceGeneralContractorItem GetServiceById(int newsId)
        {
            if (newsId == 0)
                return null;

            return _serviceGeneralContractorItemRepository.GetById(newsId);
        }

        /// <summary>
        /// Returns each item whose Id appears in newsIds. A repeated id still yields that row once,
        /// an empty array yields an empty list, and the query sets no order.
        /// </summary>
        public virtual IList<ServiceGeneralContractorItem> GetServiceByIds(int[] newsIds)
        {

            var query = _serviceGeneralContractorItemRepository.Table;
            return query.Where(p => newsIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// Lists items newest first by StartDateUtc and wraps them in a paged list. The defaults,
        /// pageIndex 0 and pageSize int.MaxValue, ask for the first page with no practical size
        /// limit.
        /// </summary>
        public virtual IPagedList<ServiceGeneralContractorItem> GetAllService(int languageId = 0, int storeId = 0,
          int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false)
        {
            var keywork = "";
            var news = _serviceGeneralContractorItemRepository.Table;
            // A languageId of 0 or below adds no filter, so items in every language are listed.
            if (languageId > 0)
                news = news.Where(n => languageId == n.LanguageId);
            if (!string.IsNullOrWhiteSpace(keywork))
                news = news.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // The sort comes before paging, so each page is cut from the date-sorted sequence.
            news = news.OrderByDescending(n => n.StartDateUtc);
            return new PagedList<ServiceGeneralContractorItem>(news, pageIndex, pageSize);
        }
        /// <summary>
        /// Adds the item and then publishes EntityInserted. A null item throws before the
        /// repository is called.
        /// </summary>
        public virtual void InsertService(ServiceGeneralContractorItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _serviceGeneralContractorItemRepository.Insert(news);

            //event notification
            _eventPublisher.EntityInserted(news);
        }
        /// <summary>
        /// Saves changes to an existing item and then publishes EntityUpdated. A null item throws
        /// first.
        /// </summary>
        public virtual void UpdateService(ServiceGeneralContractorItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _serviceGeneralContractorItemRepository.Update(news);

            //event notification
            _eventPublisher.EntityUpdated(news);
        }

        /// <summary>
        /// Returns all published items, optionally limited to one language, as view models.
        /// </summary>
        public virtual IList<ServiceGeneralContractorViewModel> GetAllServicePublic(int languageId = 0)
        {
            var re = from x in _serviceGeneralContractorItemRepository.Table
                     where x.Published
                     select x;

            // The same rule as in GetAllService applies: a languageId of 0 or below keeps every
            // language.
            if (languageId > 0)
                re = re.Where(n => languageId == n.LanguageId);

            // Copies the title, meta fields, language, Full and creation time into each view
            // model. Published is always true here because of the filter above.
            var query = from t in re
                        select new ServiceGeneralContractorViewModel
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
            // The query runs against the repository only at this ToList call. The result has no
            // defined order.
            return query.ToList();
        }
        #endregion
    }


}

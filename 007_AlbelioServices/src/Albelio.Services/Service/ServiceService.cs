/*
 * Creates, reads, updates and deletes ServiceItem records through one repository, publishing the
 * matching entity event after each write. Reads build LINQ queries on the repository Table and run
 * them with ToList or wrap them in a PagedList. GetAllServicePublic projects published items into
 * ServiceViewModel objects. The store-mapping repository and catalog settings are stored from the
 * constructor along with the other dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Service;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Domain.Catalog;
using Albelio.Services.Events;

namespace Albelio.Services.Service
{
    public class ServiceService : IServiceService
    {
        private readonly IRepository<ServiceItem> _serviceItemRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        private readonly IEventPublisher _eventPublisher;

        public ServiceService(IRepository<ServiceItem> serviceItemRepository, IRepository<StoreMapping> storeMappingRepository, CatalogSettings catalogSettings, IEventPublisher eventPublisher)
        {
            this._serviceItemRepository = serviceItemRepository;
            this._storeMappingRepository = storeMappingRepository;
            this._catalogSettings = catalogSettings;
            this._eventPublisher = eventPublisher;
        }

        public virtual void DeleteService(ServiceItem newsItem)
        {
            // A null item throws before the repository or the publisher is touched.
            if (newsItem == null)
                throw new ArgumentNullException("newsItem");

            _serviceItemRepository.Delete(newsItem);

            //event notification
            _eventPublisher.EntityDeleted(newsItem);
        }

        public virtual ServiceItem GetServiceById(int newsId)
        {
            // An id of 0 returns null without a repository call.
            if (newsId == 0)
                return null;

            return _serviceItemRepository.GetById(newsId);
        }

        public virtual IList<ServiceItem> GetServiceByIds(int[] newsIds)
        {
            var query = _serviceItemRepository.Table;
            // Each row whose Id is in the array is returned once, however often that Id repeats;
            // an empty array yields an empty list.
            return query.Where(p => newsIds.Contains(p.Id)).ToList();
        }

        public virtual IPagedList<ServiceItem> GetAllService(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false)
        {
            string keywork = "";
            var query = _serviceItemRepository.Table;
            // 0 or less means no language filter.
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // The newest StartDateUtc comes first, and the pages are cut from this order.
            query = query.OrderByDescending(n => n.StartDateUtc);

            return new PagedList<ServiceItem>(query, pageIndex, pageSize);
        }

        public virtual void InsertService(ServiceItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            // The publisher is called only after the insert completes, so subscribers see the
            // saved item.
            _serviceItemRepository.Insert(news);

            //event notification
            _eventPublisher.EntityInserted(news);
        }

        public virtual void UpdateService(ServiceItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _serviceItemRepository.Update(news);

            //event notification
            _eventPublisher.EntityUpdated(news);
        }

        public virtual IList<ServiceViewModel> GetAllServicePublic(int languageId = 0)
        {
            // Only published items are listed, and languageId 0 or less keeps every language.
            var query1 = _serviceItemRepository.Table.Where(x => x.Published);
            if (languageId > 0)
                query1 = query1.Where(n => languageId == n.LanguageId);
            // The projection is part of the query, so each result is a new ServiceViewModel
            // holding just the fields listed here, not the entity itself.
            var query = query1.Select(t => new ServiceViewModel()
            {
                LanguageId = t.LanguageId,
                Published = t.Published,
                Title = t.Title,
                MetaDescription = t.MetaDescription,
                MetaKeywords = t.MetaKeywords,
                MetaTitle = t.MetaTitle,
                Language = t.Language,
                Full = t.Full,
                CreatedOnUtc = t.CreatedOnUtc

            });

            return query.ToList();
        }
    }
}

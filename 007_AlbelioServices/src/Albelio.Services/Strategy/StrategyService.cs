/*
 * Creates, reads, updates and deletes StrategyItem records through one repository, and raises the
 * matching entity event after each write. List reads build LINQ queries on the repository Table,
 * returning either a PagedList sorted newest CreatedOnUtc first or a projection of published items
 * into StrategyViewModel. The store-mapping repository and catalog settings are stored from the
 * constructor with the other dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Strategy;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Domain.Catalog;
using Albelio.Services.Events;

namespace Albelio.Services.Strategy
{
    public class StrategyService : IStrategyService
    {
        private readonly IRepository<StrategyItem> _strategyItemRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        private readonly IEventPublisher _eventPublisher;

        public StrategyService(IRepository<StrategyItem> strategyItemRepository, IRepository<StoreMapping> storeMappingRepository,
            CatalogSettings catalogSettings, IEventPublisher eventPublisher)
        {
            this._strategyItemRepository = strategyItemRepository;
            this._storeMappingRepository = storeMappingRepository;
            this._catalogSettings = catalogSettings;
            this._eventPublisher = eventPublisher;
        }

        public virtual void DeleteStrategy(StrategyItem newsItem)
        {
            if (newsItem == null)
                throw new ArgumentNullException("newsItem");

            _strategyItemRepository.Delete(newsItem);

            //event notification
            _eventPublisher.EntityDeleted(newsItem);
        }

        public virtual StrategyItem GetStrategyById(int newsId)
        {
            // An id of 0 short-circuits to null without calling the repository.
            if (newsId == 0)
                return null;

            return _strategyItemRepository.GetById(newsId);
        }

        public virtual IList<StrategyItem> GetStrategyByIds(int[] newsIds)
        {
            var query = _strategyItemRepository.Table;
            // Rows are matched by membership of Id in the array, each returned once; an empty
            // array gives an empty list.
            return query.Where(p => newsIds.Contains(p.Id)).ToList();
        }

        public virtual IPagedList<StrategyItem> GetAllStrategy(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false)
        {
            string keywork = "";
            var query = _strategyItemRepository.Table;
            // languageId 0 or less lists all languages.
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // Newest CreatedOnUtc comes first, and the paging applies to this order.
            query = query.OrderByDescending(n => n.CreatedOnUtc);

            return new PagedList<StrategyItem>(query, pageIndex, pageSize);
        }

        public virtual void InsertStrategy(StrategyItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            // The inserted event follows the repository write, so a failed insert raises no event.
            _strategyItemRepository.Insert(news);

            //event notification
            _eventPublisher.EntityInserted(news);
        }

        public virtual void UpdateStrategy(StrategyItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _strategyItemRepository.Update(news);

            //event notification
            _eventPublisher.EntityUpdated(news);
        }

        public virtual IList<StrategyViewModel> GetAllStrategyPublic(int languageId = 0)
        {
            // Here languageId is compared exactly, so the default 0 returns only items stored with
            // LanguageId 0, unlike GetAllStrategy, where 0 means every language.
            var query1 = _strategyItemRepository.Table.Where(c => c.LanguageId == languageId && c.Published);

            // The projection runs inside the query and copies just these fields into new
            // StrategyViewModel objects.
            var query = query1.Select(t => new StrategyViewModel()
            {
                LanguageId = t.LanguageId,
                Published = t.Published,
                Title = t.Title,
                Language = t.Language,
                Full = t.Full,
                CreatedOnUtc = t.CreatedOnUtc
            });

            return query.ToList();
        }
    }
}

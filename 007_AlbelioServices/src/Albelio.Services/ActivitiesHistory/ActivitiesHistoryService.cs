using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.ActivitiesHistory;
using Albelio.Core.Domain.Stores;
using Albelio.Services.Events;
using Albelio.Services.Stores;
namespace Albelio.Services.ActivitiesHistory
{
    /// <summary>
    /// Activities history service
    /// </summary>
    public class ActivitiesHistoryService : IActivitiesHistoryService
    {
        #region Fields

        private readonly IRepository<ActivitiesHistoryItem> _activitiesHistoryItemRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        private readonly IEventPublisher _eventPublisher;

        #endregion

        #region Ctor

        public ActivitiesHistoryService(
         IRepository<ActivitiesHistoryItem> activitiesHistoryItemRepository,
         IRepository<StoreMapping> storeMappingRepository,
         CatalogSettings catalogSettings,
            IEventPublisher eventPublisher)
        {
            _activitiesHistoryItemRepository = activitiesHistoryItemRepository;
            _storeMappingRepository = storeMappingRepository;
            _catalogSettings = catalogSettings;
            _eventPublisher = eventPublisher;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Deletes an activities history item
        /// </summary>
        /// <param name="newsItem">Activities history item</param>
        public virtual void DeleteActivitiesHistory(ActivitiesHistoryItem newsItem)
        {
            // Null is rejected before the repository is touched, so nothing is deleted and no
            // event is published.
            if (newsItem == null)
                throw new ArgumentNullException("newsItem");

            // The row is deleted first and the event is published after it, so if the delete
            // throws, subscribers are never notified.
            _activitiesHistoryItemRepository.Delete(newsItem);

            //event notification
            _eventPublisher.EntityDeleted(newsItem);
        }

        /// <summary>
        /// Gets an activities history item
        /// </summary>
        /// <param name="newsId">Activities history item identifier</param>
        /// <returns>Activities history item</returns>
        public virtual ActivitiesHistoryItem GetActivitiesHistoryById(int newsId)
        {
            // Zero means "no item" and returns null without a lookup; any other value, including a
            // negative one, goes to GetById.
            if (newsId == 0)
                return null;

            return _activitiesHistoryItemRepository.GetById(newsId);
        }

        /// <summary>
        /// Gets activities history items by identifiers
        /// </summary>
        /// <param name="newsIds">Activities history item identifiers</param>
        /// <returns>Activities history items</returns>
        public virtual IList<ActivitiesHistoryItem> GetActivitiesHistoryByIds(int[] newsIds)
        {
            var query = _activitiesHistoryItemRepository.Table;
            // Ids with no matching row are left out. Passing an id twice still yields one row. The
            // result order follows the store, not the order of newsIds.
            return query.Where(p => newsIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// Gets all activities history items
        /// </summary>
        /// <param name="languageId">Language identifier; 0 if you want to get all records</param>
        /// <param name="storeId">Store identifier</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <param name="showHidden">A value indicating whether to show hidden records</param>
        /// <returns>Activities history items</returns>
        public virtual IPagedList<ActivitiesHistoryItem> GetAllActivitiesHistory(int languageId = 0,
           int storeId = 0, int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false)
        {
            string keywork = "";
            var query = _activitiesHistoryItemRepository.Table;
            // A languageId of zero or less skips this filter, so items in every language are
            // returned.
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            if (!string.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // The query is sorted newest start date first before paging, so each page holds a
            // consistent slice of that order.
            query = query.OrderByDescending(n => n.StartDateUtc);

            // With the default pageSize of int.MaxValue, every matching item comes back in one
            // page.
            return new PagedList<ActivitiesHistoryItem>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Inserts an activities history item
        /// </summary>
        /// <param name="news">Activities history item</param>
        public virtual void InsertActivitiesHistory(ActivitiesHistoryItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _activitiesHistoryItemRepository.Insert(news);

            //event notification
            _eventPublisher.EntityInserted(news);
        }

        /// <summary>
        /// Updates the activities history item
        /// </summary>
        /// <param name="news">Activities history item</param>
        public virtual void UpdateActivitiesHistory(ActivitiesHistoryItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _activitiesHistoryItemRepository.Update(news);

            //event notification
            _eventPublisher.EntityUpdated(news);
        }
        public virtual IList<ActivitiesHistoryViewModel> GetAllActivitiesHistoryPublic(int languageId = 0)
        {
            // Only published items reach the public list; the language filter is added on top of
            // this.
            var query = _activitiesHistoryItemRepository.Table.Where(x=>x.Published == true);
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);


            // The projection runs inside the query, so only the fields copied here are read from
            // the store.
            var fullPortfolio = query.Select(t => new ActivitiesHistoryViewModel()
            {
                LanguageId = t.LanguageId,
                Published = t.Published,
                Title = t.Title,
                Language = t.Language,
                Full = t.Full,
                CreatedOnUtc = t.CreatedOnUtc,
                MetaTitle = t.MetaTitle,
                MetaDescription = t.MetaDescription,
                MetaKeywords = t.MetaKeywords
            });
            // The query executes here. No ordering is applied, so item order follows the store.
            var newsItems = fullPortfolio.ToList();

            return newsItems;

        }

        #endregion
    }
}

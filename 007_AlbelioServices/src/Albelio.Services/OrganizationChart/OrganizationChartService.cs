using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.OrganizationChart;
using Albelio.Core.Domain.Stores;
using Albelio.Services.Events;
using Albelio.Services.Stores;
namespace Albelio.Services.OrganizationChart
{
    /// <summary>
    /// Organization chart service
    /// </summary>
    public class OrganizationChartService : IOrganizationChartService
    {
        #region Fields

        private readonly IRepository<OrganizationChartItem> _organizationChartItemRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        private readonly IEventPublisher _eventPublisher;

        #endregion

        #region Ctor

        public OrganizationChartService(
         IRepository<OrganizationChartItem> organizationChartItemRepository,
         IRepository<StoreMapping> storeMappingRepository,
         CatalogSettings catalogSettings,
            IEventPublisher eventPublisher)
        {
            _organizationChartItemRepository = organizationChartItemRepository;
            _storeMappingRepository = storeMappingRepository;
            _catalogSettings = catalogSettings;
            _eventPublisher = eventPublisher;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Deletes an organization chart item
        /// </summary>
        /// <param name="newsItem">Organization chart item</param>
        public virtual void DeleteOrganizationChart(OrganizationChartItem newsItem)
        {
            // Null is rejected before the repository is touched, so nothing is deleted and no
            // event is published.
            if (newsItem == null)
                throw new ArgumentNullException("newsItem");

            // The row is deleted first and the event is published after it, so if the delete
            // throws, subscribers are never notified.
            _organizationChartItemRepository.Delete(newsItem);

            //event notification
            _eventPublisher.EntityDeleted(newsItem);
        }

        /// <summary>
        /// Gets an organization chart item
        /// </summary>
        /// <param name="newsId">Organization chart item identifier</param>
        /// <returns>Organization chart item</returns>
        public virtual OrganizationChartItem GetOrganizationChartById(int newsId)
        {
            // Zero means "no item" and returns null without a lookup; any other value goes to
            // GetById.
            if (newsId == 0)
                return null;

            return _organizationChartItemRepository.GetById(newsId);
        }

        /// <summary>
        /// Gets organization chart items by identifiers
        /// </summary>
        /// <param name="newsIds">Organization chart item identifiers</param>
        /// <returns>Organization chart items</returns>
        public virtual IList<OrganizationChartItem> GetOrganizationChartByIds(int[] newsIds)
        {
            var query = _organizationChartItemRepository.Table;
            // Ids with no matching row are left out, and a repeated id still yields one row. The
            // result order follows the store, not the order of newsIds.
            return query.Where(p => newsIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// Gets all organization chart items
        /// </summary>
        /// <param name="languageId">Language identifier; 0 if you want to get all records</param>
        /// <param name="storeId">Store identifier</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <param name="showHidden">A value indicating whether to show hidden records</param>
        /// <returns>Organization chart items</returns>
        public virtual IPagedList<OrganizationChartItem> GetAllOrganizationChart(int languageId = 0,
           int storeId = 0, int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false)
        {
            string keywork = "";
            var query = _organizationChartItemRepository.Table;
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
            return new PagedList<OrganizationChartItem>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Inserts an organization chart item
        /// </summary>
        /// <param name="news">Organization chart item</param>
        public virtual void InsertOrganizationChart(OrganizationChartItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _organizationChartItemRepository.Insert(news);

            //event notification
            _eventPublisher.EntityInserted(news);
        }

        /// <summary>
        /// Updates the organization chart item
        /// </summary>
        /// <param name="news">Organization chart item</param>
        public virtual void UpdateOrganizationChart(OrganizationChartItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _organizationChartItemRepository.Update(news);

            //event notification
            _eventPublisher.EntityUpdated(news);
        }
        public virtual IList<OrganizationChartViewModel> GetAllOrganizationChartPublic(int languageId = 0)
        {
            var query = _organizationChartItemRepository.Table.Where(x=>x.Published == true);

            // The language is matched exactly, so languageId 0 returns only rows stored with
            // LanguageId 0, not every language. Only published items are included.
            query = _organizationChartItemRepository.Table.Where(c => c.LanguageId == languageId && c.Published == true);

            // The projection runs inside the query, so only the fields copied here are read from
            // the store.
            var fullPortfolio = query.Select(t => new OrganizationChartViewModel()
            {
                LanguageId = t.LanguageId,
                Published = t.Published,
                Title = t.Title,
                Language = t.Language,
                Full = t.Full,
                MetaDescription = t.MetaDescription,
                MetaKeywords = t.MetaKeywords,
                MetaTitle = t.MetaTitle,
                CreatedOnUtc = t.CreatedOnUtc
            });
            // The query executes here. No ordering is applied, so item order follows the store.
            var newsItems = fullPortfolio.ToList();

            return newsItems;

        }

        #endregion
    }
}

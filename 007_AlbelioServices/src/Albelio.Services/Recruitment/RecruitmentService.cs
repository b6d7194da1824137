/*
 * Reads and writes recruitment items through one repository and publishes an entity event after
 * each insert, update or delete. Each write throws ArgumentNullException on a null item before
 * touching the repository, and the event follows the repository call, so a write that throws sends
 * none. Lookups return one item by identifier, the items for an identifier array, a paged list
 * newest-first by StartDateUtc, or all published items as entities.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Recruitment;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Domain.Catalog;
using Albelio.Services.Events;
using System.Collections.Generic;

namespace Albelio.Services.Recruitment
{
    /// <summary>
    /// Recruitment service
    /// </summary>
    public class RecruitmentService : IRecruitmentService
    {
        #region Fields

        /// <summary>
        /// Backs every recruitment query and write in this class.
        /// </summary>
        private readonly IRepository<RecruitmentItem> _recruitmentItemRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        /// <summary>
        /// Notified of inserts, updates and deletes after the repository call for each has
        /// returned.
        /// </summary>
        private readonly IEventPublisher _eventPublisher;

        #endregion

        #region Ctor

        public RecruitmentService(IRepository<RecruitmentItem> recruitmentItemRepository,
            IRepository<StoreMapping> storeMappingRepository,
            CatalogSettings catalogSettings,
            IEventPublisher eventPublisher
            )
        {
            _recruitmentItemRepository = recruitmentItemRepository;
            _storeMappingRepository = storeMappingRepository;
            _catalogSettings = catalogSettings;
            _eventPublisher = eventPublisher;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Deletes a recruitment item
        /// </summary>
        /// <param name="newsItem">Recruitment item</param>
        public virtual void DeleteRecruitment(RecruitmentItem newsItem)
        {
            // Null is rejected up front, so neither the delete nor its event happens.
            if (newsItem == null)
                throw new ArgumentNullException("newsItem");

            _recruitmentItemRepository.Delete(newsItem);

            // Reached only when Delete returns normally.
            _eventPublisher.EntityDeleted(newsItem);
        }


        /// <summary>
        /// Gets a recruitment item
        /// </summary>
        /// <param name="newsId">Recruitment item identifier</param>
        /// <returns>Recruitment item</returns>
        public virtual RecruitmentItem GetRecruitmentById(int newsId)
        {
            // 0 yields null with no repository call; other identifiers, including negative ones,
            // are looked up.
            if (newsId == 0)
                return null;
            return _recruitmentItemRepository.GetById(newsId);
        }

        public virtual IList<RecruitmentItem> GetRecruitmentByIds(int[] newsIds)
        {
            var query = _recruitmentItemRepository.Table;

            // An empty identifier array produces an empty list, since no Id can match it.
            return query.Where(p => newsIds.Contains(p.Id)).ToList();
        }
        /// <summary>
        /// Gets all recruitment items
        /// </summary>
        /// <param name="languageId">Language identifier; 0 if you want to get all records</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Recruitment items</returns>
        public virtual IPagedList<RecruitmentItem> GetAllRecruitment(int languageId = 0, int storeId = 0, int pageIndex = 0, int pageSize = int.MaxValue,
            bool showHidden = false)
        {
            var keywork = "";
            // Filters are composed onto this query without reading any rows.
            var query = _recruitmentItemRepository.Table;

            // filter localisze
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);


            // filter by keywork
            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // Order by
            query = query.OrderByDescending(n => n.StartDateUtc);

            // Ordering comes before paging, so pageIndex 1 with pageSize 10 would cover the 11th
            // to 20th newest items.
            return new PagedList<RecruitmentItem>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Inserts a recruitment item
        /// </summary>
        /// <param name="news">Recruitment item</param>
        public virtual void InsertRecruitment(RecruitmentItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            // The inserted event is published only after this call succeeds.
            _recruitmentItemRepository.Insert(news);

            //event notification
            _eventPublisher.EntityInserted(news);
        }

        /// <summary>
        /// Updates the recruitment item
        /// </summary>
        /// <param name="news">Recruitment item</param>
        public virtual void UpdateRecruitment(RecruitmentItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            // An exception here skips the updated event.
            _recruitmentItemRepository.Update(news);

            //event notification
            _eventPublisher.EntityUpdated(news);
        }

        /// <summary>
        /// Returns published recruitment entities themselves, not view models; a positive
        /// languageId keeps one language, while 0 keeps all.
        /// </summary>
        public virtual IList<RecruitmentItem> GetAllRecruitmentPublic(int languageId = 0)
        {
            var resultModel = _recruitmentItemRepository.Table.Where(x => x.Published == true);

            if (languageId > 0)
                resultModel = resultModel.Where(n => languageId == n.LanguageId);
            // ToList executes the composed query once and returns the materialised list.
            var result = resultModel.ToList();

            return result;
        }
        #endregion
    }
}

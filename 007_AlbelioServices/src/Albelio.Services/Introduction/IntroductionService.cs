/*
 * Manages introduction items through one repository: it deletes, inserts and updates them, and
 * publishes an entity event after each of those writes. Every write checks its argument for null
 * before the repository call and publishes only once that call returns, so a failed write sends no
 * notification. Reads return a single item, items for a set of identifiers, a paged list ordered
 * by StartDateUtc with the newest first, or the published items mapped to view models for display.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Introduction;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Domain.Catalog;
using Albelio.Services.Events;
using System.Collections.Generic;

namespace Albelio.Services.Introduction
{
    /// <summary>
    /// Introduction service
    /// </summary>
    public class IntroductionService : IIntroductionService
    {
        #region Fields

        /// <summary>
        /// The only source of introduction data for both reads and writes here.
        /// </summary>
        private readonly IRepository<IntroductionItem> _introductionItemRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        /// <summary>
        /// Used to tell other components about inserted, updated and deleted items after the
        /// repository has been changed.
        /// </summary>
        private readonly IEventPublisher _eventPublisher;

        #endregion

        #region Ctor

        public IntroductionService(IRepository<IntroductionItem> introductionItemRepository,
            IRepository<StoreMapping> storeMappingRepository,
            CatalogSettings catalogSettings,
            IEventPublisher eventPublisher
            )
        {
            _introductionItemRepository = introductionItemRepository;
            _storeMappingRepository = storeMappingRepository;
            _catalogSettings = catalogSettings;
            _eventPublisher = eventPublisher;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Deletes an introduction item
        /// </summary>
        /// <param name="newsItem">Introduction item</param>
        public virtual void DeleteIntroduction(IntroductionItem newsItem)
        {
            // Stops before the repository is called, so a null item neither deletes a row nor
            // raises an event.
            if (newsItem == null)
                throw new ArgumentNullException("newsItem");

            _introductionItemRepository.Delete(newsItem);

            // Follows the delete in order; an exception from Delete skips this notification.
            _eventPublisher.EntityDeleted(newsItem);
        }


        /// <summary>
        /// Gets an introduction item
        /// </summary>
        /// <param name="newsId">Introduction item identifier</param>
        /// <returns>Introduction item</returns>
        public virtual IntroductionItem GetIntroductionById(int newsId)
        {
            // An identifier of 0 is treated as no item and returns null without a database lookup;
            // every other value goes to GetById.
            if (newsId == 0)
                return null;
            return _introductionItemRepository.GetById(newsId);
        }

        public virtual IList<IntroductionItem> GetIntroductionByIds(int[] newsIds)
        {
            var query = _introductionItemRepository.Table;

            // Builds a single Contains query over the given identifiers; for example, ids 3 and 7
            // return at most those two items, and an empty array returns an empty list.
            return query.Where(p => newsIds.Contains(p.Id)).ToList();
        }
        /// <summary>
        /// Gets all introduction items
        /// </summary>
        /// <param name="languageId">Language identifier; 0 if you want to get all records</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Introduction items</returns>
        public virtual IPagedList<IntroductionItem> GetAllIntroduction(int languageId = 0, int storeId = 0, int pageIndex = 0, int pageSize = int.MaxValue,
            bool showHidden = false)
        {
            var keywork = "";
            // Starts from every introduction item; each condition below wraps the query without
            // executing it.
            var query = _introductionItemRepository.Table;

            // filter localisze
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);


            // filter by keywork
            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // Order by
            query = query.OrderByDescending(n => n.StartDateUtc);

            // The query is ordered before paging, so page boundaries follow StartDateUtc; the
            // default pageSize of int.MaxValue asks for all matches on one page.
            return new PagedList<IntroductionItem>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Inserts an introduction item
        /// </summary>
        /// <param name="news">Introduction item</param>
        public virtual void InsertIntroduction(IntroductionItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            // The insert must complete before the inserted event is published.
            _introductionItemRepository.Insert(news);

            //event notification
            _eventPublisher.EntityInserted(news);
        }

        /// <summary>
        /// Updates the introduction item
        /// </summary>
        /// <param name="news">Introduction item</param>
        public virtual void UpdateIntroduction(IntroductionItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            // If the update throws, the updated event below is not raised.
            _introductionItemRepository.Update(news);

            //event notification
            _eventPublisher.EntityUpdated(news);
        }

        /// <summary>
        /// Unlike GetAllIntroduction, this returns unpaged, published-only results, with an
        /// optional language filter applied the same way.
        /// </summary>
        public virtual IList<IntroductionViewModel> GetAllIntroductionPublic(int languageId = 0)
        {
            var query = _introductionItemRepository.Table.Where(x => x.Published == true);

            // filter localisze
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            // Select
            var resultModel = query.Select(t => new IntroductionViewModel
            {
                LanguageId = t.LanguageId,
                Published = t.Published,
                MetaDescription = t.MetaDescription,
                MetaKeywords = t.MetaKeywords,
                MetaTitle = t.MetaTitle,
                Title = t.Title,
                Language = t.Language,
                Full = t.Full,
                CreatedOnUtc = t.CreatedOnUtc
            });

            // The projection runs inside the query, and ToList returns IntroductionViewModel
            // copies of the chosen fields rather than IntroductionItem entities.
            return resultModel.ToList();
        }
        #endregion
    }
}

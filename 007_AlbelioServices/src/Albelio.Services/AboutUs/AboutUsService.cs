/*
 * Stores and reads about-us items through one repository, and raises an entity event after each
 * insert, update or delete so subscribers learn of the change. Each write rejects null first, then
 * calls the repository, then publishes, so a write that throws raises no event. Reads fetch one
 * item by identifier, a set by identifiers, a paged list with the newest StartDateUtc first, or a
 * published-only list copied into view models for public pages.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.AboutUs;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Domain.Catalog;
using Albelio.Services.Events;
using System.Collections.Generic;

namespace Albelio.Services.AboutUs
{
    /// <summary>
    /// About-us service
    /// </summary>
    public class AboutUsService : IAboutUsService
    {
        #region Fields

        /// <summary>
        /// Every about-us query and write in this class goes through this repository.
        /// </summary>
        private readonly IRepository<AboutUsItem> _aboutUsItemRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        /// <summary>
        /// Receives the inserted, updated and deleted notifications, each sent only after the
        /// matching repository call returns.
        /// </summary>
        private readonly IEventPublisher _eventPublisher;

        #endregion

        #region Ctor

        public AboutUsService(IRepository<AboutUsItem> aboutUsItemRepository,
            IRepository<StoreMapping> storeMappingRepository,
            CatalogSettings catalogSettings,
            IEventPublisher eventPublisher
            )
        {
            _aboutUsItemRepository = aboutUsItemRepository;
            _storeMappingRepository = storeMappingRepository;
            _catalogSettings = catalogSettings;
            _eventPublisher = eventPublisher;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Deletes an about-us item
        /// </summary>
        /// <param name="newsItem">About-us item</param>
        public virtual void DeleteAboutUs(AboutUsItem newsItem)
        {
            // A null item is rejected before the repository is touched, so nothing is deleted and
            // no event is raised.
            if (newsItem == null)
                throw new ArgumentNullException("newsItem");

            _aboutUsItemRepository.Delete(newsItem);

            // Runs after the delete; if Delete throws, this line is never reached and subscribers
            // are not told.
            _eventPublisher.EntityDeleted(newsItem);
        }


        /// <summary>
        /// Gets an about-us item
        /// </summary>
        /// <param name="newsId">About-us item identifier</param>
        /// <returns>About-us item</returns>
        public virtual AboutUsItem GetAboutUsById(int newsId)
        {
            // Identifier 0 returns null without a repository call; any other value, negative ones
            // included, is passed on to GetById.
            if (newsId == 0)
                return null;
            return _aboutUsItemRepository.GetById(newsId);
        }

        public virtual IList<AboutUsItem> GetAboutUsByIds(int[] newsIds)
        {
            var query = _aboutUsItemRepository.Table;

            // One query matches each row's Id against the array; an empty array matches nothing
            // and gives an empty list.
            return query.Where(p => newsIds.Contains(p.Id)).ToList();
        }
        /// <summary>
        /// Gets all about-us items
        /// </summary>
        /// <param name="languageId">Language identifier; 0 if you want to get all records</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>About-us items</returns>
        public virtual IPagedList<AboutUsItem> GetAllAboutUs(int languageId = 0, int storeId = 0, int pageIndex = 0, int pageSize = int.MaxValue,
            bool showHidden = false)
        {
            var keywork = "";
            // The filters below only narrow this deferred query; no rows are read while it is
            // being built.
            var query = _aboutUsItemRepository.Table;

            // filter localisze
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);


            // filter by keywork
            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // Order by
            query = query.OrderByDescending(n => n.StartDateUtc);

            // With the defaults, pageIndex 0 and pageSize int.MaxValue, the caller asks for the
            // whole ordered result as one page.
            return new PagedList<AboutUsItem>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Inserts an about-us item
        /// </summary>
        /// <param name="news">About-us item</param>
        public virtual void InsertAboutUs(AboutUsItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            // The inserted event below is published only if this call returns without throwing.
            _aboutUsItemRepository.Insert(news);

            //event notification
            _eventPublisher.EntityInserted(news);
        }

        /// <summary>
        /// Updates the about-us item
        /// </summary>
        /// <param name="news">About-us item</param>
        public virtual void UpdateAboutUs(AboutUsItem news)
        {
            if (news == null)
                throw new ArgumentNullException("news");

            _aboutUsItemRepository.Update(news);

            //event notification
            _eventPublisher.EntityUpdated(news);
        }

        /// <summary>
        /// Keeps only published items and adds a language filter when languageId is positive: 2
        /// keeps items whose LanguageId is 2, while 0 keeps every language.
        /// </summary>
        public virtual IList<AboutUsViewModel> GetAllAboutUsPublic(int languageId = 0)
        {
            var query = _aboutUsItemRepository.Table.Where(x => x.Published == true);

            // filter localisze
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            // Select
            var resultModel = query.Select(t => new AboutUsViewModel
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

            // ToList runs the query at this point and hands back new AboutUsViewModel objects
            // holding the selected fields, not the AboutUsItem entities themselves.
            return resultModel.ToList();
        }
        #endregion
    }
}

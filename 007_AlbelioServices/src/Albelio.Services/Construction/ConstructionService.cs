/*
 * Reads and writes construction records and their picture mappings through two repositories, and
 * publishes an insert, update or delete event after each write. Query methods filter the
 * repository tables by active flag, language, keyword, construction id or picture id, then load
 * the results with ToList, FirstOrDefault or a PagedList. The two position lists are built in
 * memory and never touch storage. Calls share no state apart from the injected repositories and
 * publisher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Construction;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Services.Events;
using Albelio.Services.Messages;
using Albelio.Services.Stores;

namespace Albelio.Services.Construction
{
    /// <summary>
    /// Construction service
    /// </summary>
    public class ConstructionService : IConstructionService
    {
        #region Fields
        /// <summary>
        /// Holds the construction rows. GetById, the paged listing and the published listing read
        /// from it.
        /// </summary>
        private readonly IRepository<Constructions> _constructionRepository;
        /// <summary>
        /// Links a construction to its pictures through ConstructionId and PictureId, with a
        /// DisplayOrder for sorting.
        /// </summary>
        private readonly IRepository<ConstructionsPicturesMapping> _constructionsPictureRepository;
        private readonly IEventPublisher _eventPublisher;
        #endregion

        #region Ctor

        public ConstructionService(
            IRepository<Constructions> constructionRepository,
            IRepository<ConstructionsPicturesMapping> constructionsPictureRepository,
            IEventPublisher eventPublisher)
        {
            _constructionRepository = constructionRepository;
            _constructionsPictureRepository = constructionsPictureRepository;
            _eventPublisher = eventPublisher;
        }
        #endregion





        /// <summary>
        /// Gets the first two active constructions for the home page
        /// </summary>
        /// <param name="languageId">Language identifier</param>
        /// <param name="storeId">Store identifier</param>
        /// <param name="showHidden">A a value indicating whether to show hidden records</param>
        /// <returns>Constructions</returns>
        public virtual IList<Constructions> GetAllConstructionsOnHomePage(int languageId = 0, int storeId = 0,
             bool showHidden = false)
        {
            // Matches LanguageId exactly, so languageId 0 returns only rows stored with language
            // 0, not every language. Sorting by DisplayOrder ascending before Take(2) returns the
            // two lowest display orders; for active orders 5, 1 and 3, it returns 1 then 3.
            var query = _constructionRepository.Table.Where(c => c.IsActive && c.LanguageId == languageId).OrderBy(c => c.DisplayOrder).Take(2);


            var constructionsItems = query.ToList();
            if (!showHidden)
            {
                constructionsItems = constructionsItems.ToList();
            }
            return constructionsItems;
        }

        /// <summary>
        /// Gets a construction
        /// </summary>
        /// <param name="proUCId">Construction identifier</param>
        /// <returns>Construction</returns>
        public virtual Constructions GetConstructionsById(int proUCId)
        {
            if (proUCId == 0)
                return null;

            // An id of 0 returns null above without querying the repository.
            return _constructionRepository.GetById(proUCId);
        }

        /// <summary>
        /// Gets construction pictures by construction identifier
        /// </summary>
        /// <param name="projectUcId">The construction identifier</param>
        /// <returns>Construction pictures</returns>

        public virtual IList<ConstructionsPicturesMapping> GetListConstructionsPictureMappingBuyConstructionsId(int projectUcId)
        {
            // Uses Id as a second sort key, so pictures with the same DisplayOrder still come back
            // in a fixed order.
            var query = from pp in _constructionsPictureRepository.Table
                        where pp.ConstructionId == projectUcId
                        orderby pp.DisplayOrder, pp.Id
                        select pp;

            return query.ToList();
        }

        /// <summary>
        /// Gets the available picture positions
        /// </summary>
        /// <returns>Picture positions</returns>

        public virtual IList<PositionPictures> GetPositionPictures()
        {
            // Returns two fixed entries with ids 1 and 2, built fresh on every call.
            IList<PositionPictures> position = new List<PositionPictures>();
            position.Add(new PositionPictures
            {
                Id =1,
                Name = "Trái",
            });
            position.Add(new PositionPictures
            {
                Id = 2,
                Name = "Phải",
            });
            return position;
        }

        public virtual IList<PositionContents> GetPositionContents()
        {
            // Built the same way as the picture positions: a new list of two entries with ids 1
            // and 2 on each call.
            IList<PositionContents> position = new List<PositionContents>();
            position.Add(new PositionContents
            {
                Id =1,
                Name = "Trái",
            });
            position.Add(new PositionContents
            {
                Id = 2,
                Name = "Phải",
            });
            return position;
        }

        //inserts construction picture mapping
        public virtual void InsertConstructionsPictureMapping(ConstructionsPicturesMapping model)
        {

            if (model == null)
                throw new ArgumentNullException("model");

            // The event is published only after the insert returns. If the repository throws,
            // subscribers are never notified.
            _constructionsPictureRepository.Insert(model);

            //event notification
            _eventPublisher.EntityInserted(model);
        }
        public virtual ConstructionsPicturesMapping GetConstructionsPictureMappingBuyPictureId(int pictureid)
        {
            // A picture id of 0 returns null without running the query.
            if (pictureid == 0)
                return null;
            var query = from m in _constructionsPictureRepository.Table
                        where m.PictureId == pictureid
                        select m;
            // No ordering is applied. If several mappings share this picture id, the row returned
            // is whichever the store yields first, or null when there is none.
            return query.FirstOrDefault();
        }
        public virtual void DeleteConstructionsPictureMapping(ConstructionsPicturesMapping item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            _constructionsPictureRepository.Delete(item);

            //event notification
            _eventPublisher.EntityDeleted(item);
        }


        public virtual IPagedList<Constructions> GetAllConstructions(string keywork, int languageId = 0
           , int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _constructionRepository.Table;
            // Here languageId 0 or below leaves the language filter off, so all languages are
            // listed, unlike the home page query.
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            // Matches a case-insensitive substring by lowering both sides. A null, empty or
            // whitespace keyword applies no title filter.
            if (!string.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // Lists the most recently updated records first. With the default pageSize of
            // int.MaxValue, all matches fit in a single page.
            query = query.OrderByDescending(n => n.UpdateDate);

            return new PagedList<Constructions>(query, pageIndex, pageSize);
        }
        public virtual void InsertConstructions(Constructions pUC)
        {

           
            // Passes the entity straight to the repository, then raises the inserted event.
            _constructionRepository.Insert(pUC);

            //event notification
            _eventPublisher.EntityInserted(pUC);
        }
        public virtual void DeleteConstructions(Constructions pUC)
        {
           

            // Deletes through the repository first, then raises the deleted event for the same
            // instance.
            _constructionRepository.Delete(pUC);

            //event notification
            _eventPublisher.EntityDeleted(pUC);
        }
        public virtual void UpdateConstructions(Constructions pUC)
        {
            if (pUC == null)
                throw new ArgumentNullException("news");


            _constructionRepository.Update(pUC);

            //event notification
            _eventPublisher.EntityUpdated(pUC);
        }

        public virtual IList<Constructions> GetAllProjectCompletedPublish(int languageId = 0)
        {

            // Keeps only active constructions. A languageId above 0 narrows the list to one
            // language.
            var query = _constructionRepository.Table.Where(x => x.IsActive == true);
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);
            // Sorts by DisplayOrder descending, the reverse of the home page query, and returns
            // every match without paging.
            query = query.OrderByDescending(n => n.DisplayOrder);
            var history = query.ToList();
          

            return history;
        }
        
    }
}

/*
 * Manages work records and their picture mappings through two repositories, publishing an insert,
 * update or delete event after each repository write returns. Single lookups treat an id of zero
 * as absent and return null without a query. The general listing filters by language and
 * case-insensitive title keyword and pages newest-updated first, while the public listing keeps
 * active works and sorts them by DisplayOrder.
 */
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Services.Events;
using Albelio.Core.Domain.Works;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.Works
{
    public class WorksService : IWorksService
    {
        private readonly IRepository<Core.Domain.Works.Works> _worksRepository;
        private readonly IRepository<WorksPicturesMapping> _worksPicturesMappingRepository;
        private readonly IEventPublisher _eventPublisher;

        public WorksService(IRepository<Core.Domain.Works.Works> worksRepository, IRepository<WorksPicturesMapping> worksPicturesMappingRepository, IEventPublisher eventPublisher)
        {
            this._worksRepository = worksRepository;
            this._worksPicturesMappingRepository = worksPicturesMappingRepository;
            this._eventPublisher = eventPublisher;
        }
        /// <summary>
        /// The null check runs before any repository call, so a null work throws
        /// ArgumentNullException and neither storage nor the event publisher is touched.
        /// </summary>
        public virtual void DeleteWork(Core.Domain.Works.Works item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            this._worksRepository.Delete(item);
            _eventPublisher.EntityDeleted(item);
        }

        public virtual void DeleteWorkPictureMapping(WorksPicturesMapping item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            this._worksPicturesMappingRepository.Delete(item);
            _eventPublisher.EntityDeleted(item);
        }
        /// <summary>
        /// With several mappings for one picture, no ordering is applied, so which one
        /// FirstOrDefault returns is not fixed here.
        /// </summary>
        public virtual WorksPicturesMapping GetWorkPictureMappingBuyPictureId(int pictureid)
        {
            if (pictureid == 0)
                return null;

            return _worksPicturesMappingRepository.Table.Where(m => m.PictureId == pictureid).FirstOrDefault();
        }

        /// <summary>
        /// A workId of zero returns null rather than an empty list, so callers must check for null
        /// before iterating.
        /// </summary>
        public virtual IList<WorksPicturesMapping> GetListWorkPictureMappingBuyWorkId(int workId)
        {
            if (workId == 0)
                return null;
            var query = _worksPicturesMappingRepository.Table.Where(m => m.WorkId == workId);
            return query.ToList();
        }
        public virtual Core.Domain.Works.Works GetWorkById(int id)
        {
            if (id == 0)
                return null;

            return _worksRepository.GetById(id);
        }

        /// <summary>
        /// A languageId of zero or less skips the language filter; the default pageSize equals
        /// int.MaxValue.
        /// </summary>
        public virtual IPagedList<Core.Domain.Works.Works> GetAllWorks(string keywork, int languageId = 0,
            int pageIndex = 0, int pageSize = 2147483647)
        {
            var query = _worksRepository.Table;

            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            query = query.OrderByDescending(n => n.UpdateDate);

            var model = new PagedList<Core.Domain.Works.Works>(query, pageIndex, pageSize);

            return model;
        }
        public virtual void InsertWorks(Core.Domain.Works.Works model)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            this._worksRepository.Insert(model);
            _eventPublisher.EntityInserted(model);
        }

        /// <summary>
        /// GetListWorkPictureMappingBuyWorkId matches on the mapping's WorkId and returns null for
        /// zero, so a mapping inserted with WorkId zero cannot be listed through it.
        /// </summary>
        public virtual void InsertWorkPictureMapping(WorksPicturesMapping model)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            this._worksPicturesMappingRepository.Insert(model);
            _eventPublisher.EntityInserted(model);
        }

        public virtual void UpdateWorks(Core.Domain.Works.Works model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            this._worksRepository.Update(model);
            _eventPublisher.EntityUpdated(model);
        }
        /// <summary>
        /// Get all works public 
        /// </summary>
        public virtual IList<Core.Domain.Works.Works> GetAllWorksPublish(int languageId = 0)
        {
            // Only active works are kept; unlike the public activities list, a languageId of zero
            // here skips the language filter, so the default returns active works in every
            // language.
            var query = _worksRepository.Table.Where(x => x.IsActive);

            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            // Highest DisplayOrder comes first: works with orders 1, 5 and 3 come back as 5, 3, 1,
            // and the whole list is returned without paging.
            query = query.OrderByDescending(n => n.DisplayOrder);

            var model = query.ToList();

            return model;
        }
    }
}

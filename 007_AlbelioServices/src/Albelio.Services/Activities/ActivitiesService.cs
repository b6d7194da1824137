/*
 * Manages activity records and the pictures mapped to them through two repositories, announcing
 * each insert, update and delete through the shared event publisher after the repository call
 * returns. Lookups treat an id of zero as absent and return null without touching storage. The
 * listing methods build a query step by step, adding the language and keyword filters only when
 * they are given, then ordering newest-updated first before paging or loading the rows into a
 * list.
 */
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Services.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Domain.Activities;

namespace Albelio.Services.Activities
{
    public class ActivitiesService : IActivitiesService
    {
        private readonly IRepository<Core.Domain.Activities.Activities> _activitiesRepository;
        private readonly IRepository<ActivitiesPicturesMapping> _activitiesPicturesMappingRepository;
        private readonly IEventPublisher _eventPublisher;

        public ActivitiesService(IRepository<Core.Domain.Activities.Activities> activitiesRepository, IRepository<ActivitiesPicturesMapping> activitiesPicturesMappingRepository, IEventPublisher eventPublisher)
        {
            this._activitiesRepository = activitiesRepository;
            this._activitiesPicturesMappingRepository = activitiesPicturesMappingRepository;
            this._eventPublisher = eventPublisher;
        }
        /// <summary>
        /// The repository delete runs first and the event is published second, so if the repository
        /// call throws, no deletion event is raised.
        /// </summary>
        public virtual void DeleteActivities(Core.Domain.Activities.Activities item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            this._activitiesRepository.Delete(item);
            _eventPublisher.EntityDeleted(item);
        }

        public virtual void DeleteActivitiesPictureMapping(ActivitiesPicturesMapping item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            this._activitiesPicturesMappingRepository.Delete(item);
            _eventPublisher.EntityDeleted(item);
        }
        /// <summary>
        /// Returns the first mapping whose PictureId matches, or null when none matches or
        /// pictureid is zero; no ordering is applied, so with several matches which one comes back
        /// is not fixed here.
        /// </summary>
        public virtual ActivitiesPicturesMapping GetActivitiesPictureMappingBuyPictureId(int pictureid)
        {
            if (pictureid == 0)
                return null;

            return _activitiesPicturesMappingRepository.Table.Where(m => m.PictureId == pictureid).FirstOrDefault();
        }

        /// <summary>
        /// Returns null, not an empty list, when activitiesId is zero, so callers must check for
        /// null before iterating; otherwise every mapping for the activity is loaded into a list.
        /// </summary>
        public virtual IList<ActivitiesPicturesMapping> GetListActivitiesPictureMappingBuyActivitiesId(int activitiesId)
        {
            if (activitiesId == 0)
                return null;
            var query = _activitiesPicturesMappingRepository.Table.Where(m => m.ActivitiesId == activitiesId);
            return query.ToList();
        }
        public virtual Core.Domain.Activities.Activities GetActivitiesById(int id)
        {
            if (id == 0)
                return null;

            return _activitiesRepository.GetById(id);
        }

        /// <summary>
        /// A languageId of zero or less skips the language filter and matches every language; the
        /// default pageSize equals int.MaxValue.
        /// </summary>
        public virtual IPagedList<Core.Domain.Activities.Activities> GetAllActivities(string keywork, int languageId = 0,
            int pageIndex = 0, int pageSize = 2147483647)
        {
            var query = _activitiesRepository.Table;

            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            // Lowercasing both sides makes the keyword a case-insensitive substring match on
            // Title, e.g. "Camp" matches "Summer camp".
            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            query = query.OrderByDescending(n => n.UpdateDate);

            var model = new PagedList<Core.Domain.Activities.Activities>(query, pageIndex, pageSize);

            return model;
        }
        public virtual void InsertActivities(Core.Domain.Activities.Activities model)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            this._activitiesRepository.Insert(model);
            _eventPublisher.EntityInserted(model);
        }

        /// <summary>
        /// GetListActivitiesPictureMappingBuyActivitiesId matches on the mapping's ActivitiesId and
        /// returns null for zero, so a mapping inserted with ActivitiesId zero cannot be listed
        /// through it.
        /// </summary>
        public virtual void InsertActivitiesPictureMapping(ActivitiesPicturesMapping model)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            this._activitiesPicturesMappingRepository.Insert(model);
            _eventPublisher.EntityInserted(model);
        }

        public virtual void UpdateActivities(Core.Domain.Activities.Activities model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            this._activitiesRepository.Update(model);
            _eventPublisher.EntityUpdated(model);
        }
        /// <summary>
        /// Get all activities public 
        /// </summary>
        public virtual IList<Core.Domain.Activities.Activities> GetAllActivitiesPublish(int languageId = 0)
        {
            // Unlike GetAllActivities, languageId is always applied here, so the default of zero
            // matches only rows stored with LanguageId 0; only active rows are kept, newest update
            // first, with no paging.
            var query = _activitiesRepository.Table.Where(c=>c.IsActive&&c.LanguageId==languageId);

            query = query.OrderByDescending(n => n.UpdateDate);

            var model = query.ToList();

            return model;
        }
        public virtual IList<Core.Domain.Activities.Activities> GetAllActivitiesHomePage(int languageId = 0)
        {
            var query = _activitiesRepository.Table.Where(c => c.IsActive && c.LanguageId == languageId);

            // Take(2) runs after the ordering, so from five active rows in the language the two
            // with the latest UpdateDate are returned; with fewer matching rows the list is
            // shorter.
            query = query.OrderByDescending(n => n.UpdateDate).Take(2);

            var model = query.ToList();

            return model;
        }
    }
}

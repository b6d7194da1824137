/*
 * Stores timeline histories and the ordered items belonging to them, using one repository per
 * entity type and raising an insert, update or delete event through the event publisher after each
 * write returns. Histories are listed newest-updated first with optional language and keyword
 * filters, and the home lookup takes the single most recently updated published history. Items are
 * fetched only within one history, matched by TimelineHistoryId, and sorted by their OrderBy value
 * rather than by date. An id of zero is treated as absent and yields null.
 */
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Timeline;
using Albelio.Services.Events;
using System;
using System.Linq;

namespace Albelio.Services.Timeline
{
    public class TimelineHistoryService : ITimelineHistoryService
    {
        private readonly IRepository<TimelineHistory> _timelineHistoryRepository;
        private readonly IRepository<TimelineItem> _timelineItemRepository;
        private readonly IEventPublisher _eventPublisher;

        public TimelineHistoryService(IRepository<TimelineHistory> timelineHistoryRepository,
            IRepository<TimelineItem> timeineItemRepository, IEventPublisher eventPublisher)
        {
            this._timelineHistoryRepository = timelineHistoryRepository;
            this._timelineItemRepository = timeineItemRepository;
            this._eventPublisher = eventPublisher;
        }

        /// <summary>
        /// The null check comes before any repository call, so a null history throws
        /// ArgumentNullException and neither storage nor the publisher is touched.
        /// </summary>
        public virtual void Insert(TimelineHistory item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            _timelineHistoryRepository.Insert(item);
            _eventPublisher.EntityInserted(item);
        }
        public virtual void Update(TimelineHistory item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            _timelineHistoryRepository.Update(item);

            _eventPublisher.EntityUpdated(item);

        }
        public virtual void Delete(TimelineHistory item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            _timelineHistoryRepository.Delete(item);

            _eventPublisher.EntityDeleted(item);
        }

        /// <summary>
        /// Only a languageId above zero and a non-blank keyword, matched case-insensitively against
        /// Title, narrow the results; rows are ordered by UpdateDate descending before being handed
        /// to PagedList.
        /// </summary>
        public virtual IPagedList<TimelineHistory> GetAllTimelineHistory(string keywork, int languageId = 0, int storeId = 0, int pageIndex = 0, int pageSize = 2147483647)
        {
            var query = _timelineHistoryRepository.Table;

            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);
            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));
      
            query = query.OrderByDescending(n => n.UpdateDate);

            var model = new PagedList<TimelineHistory>(query, pageIndex, pageSize);

            return model;
        }

        /// <summary>
        /// Returns one history, not a list: the published one in the given language with the latest
        /// UpdateDate, or null if none exists. The language filter always applies, so the default
        /// of zero matches only LanguageId 0.
        /// </summary>
        public virtual TimelineHistory GetAllTimelineHistoryHome(int languageId = 0)
        {
            var query = _timelineHistoryRepository.Table;

            query = query.Where(n => languageId == n.LanguageId && n.Published);

            query = query.OrderByDescending(n => n.UpdateDate);

            return query.FirstOrDefault();
        }

        public virtual TimelineHistory GetTimelineHistoryById(int id)
        {
            if (id == 0)
                return null;

            return _timelineHistoryRepository.GetById(id);
        }

        public virtual TimelineItem GetTimelineItemById(int id)
        {
            if (id == 0)
                return null;

            return _timelineItemRepository.GetById(id);
        }

        /// <summary>
        /// Returns null when timeLineId is zero instead of an empty page, so callers must check the
        /// result before using it.
        /// </summary>
        public virtual IPagedList<TimelineItem> GetAllTimelineItem(string keywork, int timeLineId = 0, int pageIndex = 0, int pageSize = 2147483647)
        {
            if (timeLineId == 0)
                return null;
            var query = _timelineItemRepository.Table.Where(x => x.TimelineHistoryId == timeLineId);

            // Here the keyword is matched case-insensitively against Description, not Title.
            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Description.ToLower().Contains(keywork.ToLower()));

            // Items come back in ascending OrderBy, e.g. values 3, 1, 2 are listed as 1, 2, 3, so
            // the sequence is set by OrderBy and not by update time.
            query = query.OrderBy(n => n.OrderBy);

            var model = new PagedList<TimelineItem>(query, pageIndex, pageSize);

            return model;
        }

        /// <summary>
        /// GetAllTimelineItem finds items only by TimelineHistoryId, so an item inserted without
        /// that value pointing at a history will not appear under any history.
        /// </summary>
        public virtual void InsertTimeLineItem(TimelineItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            _timelineItemRepository.Insert(item);
            _eventPublisher.EntityInserted(item);
        }

        public virtual void UpdateTimeLineItem(TimelineItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            _timelineItemRepository.Update(item);

            _eventPublisher.EntityUpdated(item);
        }
        public virtual void DeleteTimeLineItem(TimelineItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            _timelineItemRepository.Delete(item);

            _eventPublisher.EntityDeleted(item);
        }

    }
}

/*
 * Declares storage for timeline histories and timeline items, each with insert, update, delete, id
 * lookup and a paged keyword listing. History listings take language and store arguments, while
 * item listings take a timeLineId.
 */
using Albelio.Core;
using Albelio.Core.Domain.Timeline;

namespace Albelio.Services.Timeline
{
    public partial interface ITimelineHistoryService
    {
        void Insert(TimelineHistory item);

        void Update(TimelineHistory item);

        void Delete(TimelineHistory item);

        IPagedList<TimelineHistory> GetAllTimelineHistory(string keywork, int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue);

        TimelineHistory GetTimelineHistoryById(int id);

        void InsertTimeLineItem(TimelineItem item);

        void UpdateTimeLineItem(TimelineItem item);

        void DeleteTimeLineItem(TimelineItem item);

        TimelineItem GetTimelineItemById(int id);

        IPagedList<TimelineItem> GetAllTimelineItem(string keywork, int timeLineId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue);

        /// <summary>
        /// Returns a single history, not a list.
        /// </summary>
        TimelineHistory GetAllTimelineHistoryHome(int languageId = 0);
    }
}

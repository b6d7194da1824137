using System;
using Albelio.Core;
using Albelio.Core.Domain.ActivitiesHistory;
using System.Collections.Generic;

namespace Albelio.Services.ActivitiesHistory
{
    /// <summary>
    /// Contract for activity history items, shaped method for method like the about-us contract.
    /// </summary>
    public interface IActivitiesHistoryService
    {
        /// <summary>
        /// Deletes an activity history item
        /// </summary>
        /// <param name="newsItem">Activity history item</param>
        void DeleteActivitiesHistory(ActivitiesHistoryItem newsItem);

        /// <summary>
        /// Gets an activity history item
        /// </summary>
        /// <param name="newsId">Activity history item identifier</param>
        /// <returns>Activity history item</returns>
        ActivitiesHistoryItem GetActivitiesHistoryById(int newsId);
        /// <summary>
        /// Fetches several history items in one call; ids with no row are absent from the result.
        /// </summary>
        IList<ActivitiesHistoryItem> GetActivitiesHistoryByIds(int[] newsIds);

        /// <summary>
        /// Gets all activity history items
        /// </summary>
        /// <param name="languageId">Language identifier; 0 if you want to get all records</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Activity history items</returns>
        IPagedList<ActivitiesHistoryItem> GetAllActivitiesHistory(int languageId = 0, int storeId = 0, int pageIndex = 0, int pageSize = Int32.MaxValue,
            bool showHidden = false);


        /// <summary>
        /// Inserts an activity history item
        /// </summary>
        /// <param name="news">Activity history item</param>
        void InsertActivitiesHistory(ActivitiesHistoryItem news);

        /// <summary>
        /// Updates the activity history item
        /// </summary>
        /// <param name="news">Activity history item</param>
        void UpdateActivitiesHistory(ActivitiesHistoryItem news);

        /// <summary>
        /// Public read of history items as view models rather than entities; languageId defaults to
        /// 0, which the parameter note above ties to all records.
        /// </summary>
        IList<ActivitiesHistoryViewModel> GetAllActivitiesHistoryPublic(int languageId = 0);   
    }
}

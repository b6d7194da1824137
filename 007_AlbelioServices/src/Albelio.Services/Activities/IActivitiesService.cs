using System;
using Albelio.Core;
using Albelio.Core.Domain.Activities;
using System.Collections.Generic;

namespace Albelio.Services.Activities
{
    /// <summary>
    /// Contract for activity items and the mappings that link pictures to them.
    /// </summary>
    public interface IActivitiesService
    {

        #region Methods

        void DeleteActivities(Core.Domain.Activities.Activities item);


        /// <summary>
        /// Deletes an activity picture mapping
        /// </summary>
        /// <param name="item">Activity picture mapping</param>
        void DeleteActivitiesPictureMapping(ActivitiesPicturesMapping item);
        /// <summary>
        /// Returns one mapping, looked up by the picture's id rather than the mapping's own id.
        /// </summary>
        ActivitiesPicturesMapping GetActivitiesPictureMappingBuyPictureId(int pictureid);
        /// <summary>
        /// workId is the activity id; all of that activity's picture mappings are returned.
        /// </summary>
        IList<ActivitiesPicturesMapping> GetListActivitiesPictureMappingBuyActivitiesId(int workId);

        /// <summary>
        /// Gets an Activities item
        /// </summary>
        /// <param name="id">Activities item identifier</param>
        /// <returns>Activities item</returns>
        Core.Domain.Activities.Activities GetActivitiesById(int id);
        /// <summary>
        /// pageSize defaults to int.MaxValue, so a call that gives no page size gets every row on
        /// one page.
        /// </summary>
        IPagedList<Core.Domain.Activities.Activities> GetAllActivities(string keywork, int languageId = 0, int pageIndex = 0, int pageSize = Int32.MaxValue);
        /// <summary>
        /// Inserts an Activities item
        /// </summary>
        /// <param name="model">Activities item</param>
        void InsertActivities(Core.Domain.Activities.Activities model);
        void InsertActivitiesPictureMapping(ActivitiesPicturesMapping model);
        /// <summary>
        /// Updates the Activities item
        /// </summary>
        /// <param name="model">Activities item</param>
        void UpdateActivities(Core.Domain.Activities.Activities model);

        /// <summary>
        /// languageId defaults to 0, which the sibling services treat as no language filter.
        /// </summary>
        IList<Core.Domain.Activities.Activities> GetAllActivitiesPublish(int languageId = 0);

        /// <summary>
        /// Same language default as GetAllActivitiesPublish.
        /// </summary>
        IList<Core.Domain.Activities.Activities> GetAllActivitiesHomePage(int languageId = 0);

        #endregion

        
    }
}

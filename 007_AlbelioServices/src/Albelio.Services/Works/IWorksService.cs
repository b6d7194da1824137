/*
 * Declares storage for works and their picture mappings: work id lookup, paged keyword and
 * published listings returned as entities, insert, update and delete. Mappings are inserted, found
 * by picture id, listed by work id and deleted through separate calls.
 */
using Albelio.Core.Domain.Works;
using Albelio.Core;
using System.Collections.Generic;

namespace Albelio.Services.Works
{
    public partial interface IWorksService
    {
        /// <summary>
        /// The entity type is fully qualified because the bare name Works resolves to this
        /// namespace here.
        /// </summary>
        void DeleteWork(Core.Domain.Works.Works item);
        void DeleteWorkPictureMapping(WorksPicturesMapping item);

        WorksPicturesMapping GetWorkPictureMappingBuyPictureId(int pictureid);

        IList<WorksPicturesMapping> GetListWorkPictureMappingBuyWorkId(int workId);

        Core.Domain.Works.Works GetWorkById(int id);

        IPagedList<Core.Domain.Works.Works> GetAllWorks(string keywork,
            int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        void InsertWorks(Core.Domain.Works.Works model);
        void InsertWorkPictureMapping(WorksPicturesMapping model);

        void UpdateWorks(Core.Domain.Works.Works model);
        IList<Core.Domain.Works.Works> GetAllWorksPublish(int languageId = 0);
    }
}

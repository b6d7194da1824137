/*
 * Declares storage for projects under construction, their picture mappings and the picture and
 * content position lookup lists. Projects get a home-page listing with language, store and
 * show-hidden arguments, a paged keyword listing, a home list listing, id lookup, insert, update
 * and delete.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.ProjectsUnderConstructions;

namespace Albelio.Services.ProjectsUnderConstructions
{
    public partial interface IProjectsUnderConstructionService
    {
        IList<PositionPictures> GetPositionPictures();
        IList<PositionContents> GetPositionContents();
        IList<ProjectsUnderConstruction> GetAllProjectsUnderConstructionOnHomePage(int languageId = 0, int storeId = 0, bool showHidden = false);
        IPagedList<ProjectsUnderConstruction> GetAllProjectsUnderConstructions(string keywork,
            int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue);
        ProjectsUnderConstruction GetProjectsUnderConstructionById(int proUCId);
        void DeleteProjectsUnderConstructions(ProjectsUnderConstruction pUC);

        void InsertProjectsUnderConstructions(ProjectsUnderConstruction pUC);
        void UpdateProjectsUnderConstructions(ProjectsUnderConstruction pUC);
        /// <summary>
        /// Picture mappings are saved, found by picture id, listed by project and deleted through
        /// their own calls, apart from the project record.
        /// </summary>
        void InsertProjectsUnderConstructionsPictureMapping(ProjectsUnderConstructionPicturesMapping model);

        ProjectsUnderConstructionPicturesMapping GetProjectsUnderConstructionsPictureMappingBuyPictureId(int pictureid);

        void DeleteProjectsUnderConstructionsPictureMapping(ProjectsUnderConstructionPicturesMapping item);

        IList<ProjectsUnderConstructionPicturesMapping> GetListPUCPictureMappingBuyPUCId(int workId);

        IList<ProjectsUnderConstruction> GetAllProjectsUnderConstructionByListHome(int languageId = 0);
    }
}

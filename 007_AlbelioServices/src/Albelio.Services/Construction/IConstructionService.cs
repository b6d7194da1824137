/*
 * Declares storage for construction records and two position lookup lists, one for pictures and
 * one for contents, with home-page, paged keyword and completed-published listings, id lookup,
 * insert, update and delete.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Construction;

namespace Albelio.Services.Construction
{
    public partial interface IConstructionService
    {
        IList<PositionPictures> GetPositionPictures();
        IList<PositionContents> GetPositionContents();
        IList<Constructions> GetAllConstructionsOnHomePage(int languageId = 0, int storeId = 0, bool showHidden = false);
        IPagedList<Constructions> GetAllConstructions(string keywork,
            int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue);
        Constructions GetConstructionsById(int proUCId);
        /// <summary>
        /// Picture mappings are their own entity: they are inserted, found by picture id, listed by
        /// construction id and deleted through calls separate from those on the construction
        /// record.
        /// </summary>
        void InsertConstructionsPictureMapping(ConstructionsPicturesMapping model);

        ConstructionsPicturesMapping GetConstructionsPictureMappingBuyPictureId(int pictureid);

        void DeleteConstructionsPictureMapping(ConstructionsPicturesMapping item);

        IList<ConstructionsPicturesMapping> GetListConstructionsPictureMappingBuyConstructionsId(int workId);
        void DeleteConstructions(Constructions pUC);

        void InsertConstructions(Constructions pUC);
        void UpdateConstructions(Constructions pUC);
        IList<Constructions> GetAllProjectCompletedPublish(int languageId = 0);
    }
}

/*
 * Contract for sizes, with an int published filter on listing, and for size-to-category mappings,
 * which are read and deleted per category id and inserted or updated as lists.
 */
using System.Collections.Generic;

namespace Albelio.Services.Fenmetor.Size
{
    public interface ISizeService
    {
        IList<Size> GetSize(int published = 0);

        void Insert(Size entity);

        int Update(Size entity);

        void Delete(int id);

        Size GetById(int id);

        #region Size Category Mapping
        IList<Size_Category_Mapping> GetSizeMapping(int catid);

        void InsertSizeMapping(List<Size_Category_Mapping> entities);

        int UpdateSizeMapping(List<Size_Category_Mapping> entities);

        void DeleteSizeMapping(int catid);
        #endregion
    }
}

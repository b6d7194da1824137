/*
 * Contract for homepage records and their items: listing homepages with a published filter, single
 * lookup, and insert, update and delete that take whole entities.
 */
using Albelio.Core.Domain.Fenmetor;
using System.Collections.Generic;

namespace Albelio.Services.Fenmetor.Homepage
{
    public interface IHomepageService
    {
        #region Homepage

        IList<Albelio.Core.Domain.Fenmetor.Homepage> GetHomepages(bool published = true);

        Albelio.Core.Domain.Fenmetor.Homepage GetHomepage(int id);

        void DeleteHomepage(Albelio.Core.Domain.Fenmetor.Homepage entity);

        void UpdateHomepage(Albelio.Core.Domain.Fenmetor.Homepage entity);

        void InsertHomepage(Albelio.Core.Domain.Fenmetor.Homepage entity);

        #endregion

        #region Homepage Item

        /// <summary>
        /// Removes every item of one homepage by its id, unlike DeleteHomepageItem, which takes a
        /// single entity.
        /// </summary>
        void DeleteHomepageItems(int homepageid);

        HomepageItem GetHomepageItem(int id);

        /// <summary>
        /// Lists a homepage's items, with an optional viewport argument that defaults to -1. The
        /// overload without arguments takes no homepage id.
        /// </summary>
        IList<HomepageItem> GetHomepageItems(int homepageid, int viewport = -1);

        IList<HomepageItem> GetHomepageItems();

        void InsertHomepageItem(HomepageItem entity);

        void UpdateHomepageItem(HomepageItem entity);

        void DeleteHomepageItem(HomepageItem entity);

        #endregion
    }
}

/*
 * Contract that CollectionService fulfils: listing, lookup, insert, update and delete for
 * collections and their items. Update methods return an int, which that implementation sets to 0
 * for a missing record and 1 on success.
 */
using System.Collections.Generic;

namespace Albelio.Services.Fenmetor.Collection
{
    public interface ICollectionService
    {
        #region Collection

        /// <summary>
        /// In CollectionService, negative means unpublished only, positive means published only,
        /// and 0 means all.
        /// </summary>
        IList<Collection> GetCollections(int published = 0);

        void InsertCollection(Collection collection);

        int UpdateCollection(Collection collection);

        void DeleteCollection(int id);

        Collection GetById(int id);

        #endregion

        #region Collection Items

        /// <summary>
        /// A null argument means no filtering on that field.
        /// </summary>
        IList<CollectionItem> GetCollectionItems(int? collectionId, bool? published);

        CollectionItem GetCollectionItemBySystemName(string systemname);

        CollectionItem GetCollectionItemById(int id);

        void InsertCollectionItem(CollectionItem item);

        int UpdateCollectionItem(CollectionItem item);

        void DeleteCollectionItem(int id);

        #endregion
    }
}

/*
 * Reads and writes the home page topics and their banner items through two repositories. Items are
 * tied to a topic only by HomepageId. DeleteHomepage does not touch items itself;
 * DeleteHomepageItems removes the items of one topic. Topic lists and per-topic item lists are
 * sorted by DisplayOrder with Id breaking ties, and every write rejects null with
 * ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Fenmetor;

namespace Albelio.Services.Fenmetor.Homepage
{
    /// <summary>
    /// The home page's topics and their banners, one or more a viewport (0 mobile, 1 tablet, 2 desktop)
    /// </summary>
    public class HomepageService : IHomepageService
    {
        /// <summary>
        /// Topics.
        /// </summary>
        private readonly IRepository<Albelio.Core.Domain.Fenmetor.Homepage> _homepageRepository;
        /// <summary>
        /// Banner items, each tied to a topic by HomepageId and to one viewport.
        /// </summary>
        private readonly IRepository<HomepageItem> _homepageItemRepository;

        public HomepageService(IRepository<Albelio.Core.Domain.Fenmetor.Homepage> homepageRepository,
            IRepository<HomepageItem> homepageItemRepository)
        {
            this._homepageRepository = homepageRepository;
            this._homepageItemRepository = homepageItemRepository;
        }

        #region Homepage

        /// <summary>
        /// Gets the published topics, or all of them (published false)
        /// </summary>
        public IList<Albelio.Core.Domain.Fenmetor.Homepage> GetHomepages(bool published = true)
        {
            var query = _homepageRepository.Table;
            if (published)
                query = query.Where(h => h.Published);
            // Id breaks ties between equal DisplayOrder values, so the order stays the same
            // between calls.
            return query.OrderBy(h => h.DisplayOrder).ThenBy(h => h.Id).ToList();
        }

        public Albelio.Core.Domain.Fenmetor.Homepage GetHomepage(int id)
        {
            return _homepageRepository.GetById(id);
        }

        public void DeleteHomepage(Albelio.Core.Domain.Fenmetor.Homepage entity)
        {
            // Null is rejected before the repository is called; the same check guards each write
            // below.
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            _homepageRepository.Delete(entity);
        }

        public void UpdateHomepage(Albelio.Core.Domain.Fenmetor.Homepage entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            _homepageRepository.Update(entity);
        }

        public void InsertHomepage(Albelio.Core.Domain.Fenmetor.Homepage entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            _homepageRepository.Insert(entity);
        }

        #endregion

        #region Homepage Item

        public void DeleteHomepageItems(int homepageid)
        {
            // The topic's items are first loaded into a list, then deleted one by one; the topic
            // itself is kept.
            foreach (var item in GetHomepageItems(homepageid))
                _homepageItemRepository.Delete(item);
        }

        public HomepageItem GetHomepageItem(int id)
        {
            return _homepageItemRepository.GetById(id);
        }

        /// <summary>
        /// Gets the banners of a topic, of one viewport or (-1) of all
        /// </summary>
        public IList<HomepageItem> GetHomepageItems(int homepageid, int viewport = -1)
        {
            var query = _homepageItemRepository.Table.Where(i => i.HomepageId == homepageid);
            // Any negative viewport, not only the default -1, returns the items of every viewport.
            if (viewport >= 0)
                query = query.Where(i => i.Viewport == viewport);
            return query.OrderBy(i => i.DisplayOrder).ThenBy(i => i.Id).ToList();
        }

        public IList<HomepageItem> GetHomepageItems()
        {
            // All items of all topics, grouped by topic id and then ordered by DisplayOrder,
            // without a tie-break on Id.
            return _homepageItemRepository.Table.OrderBy(i => i.HomepageId).ThenBy(i => i.DisplayOrder).ToList();
        }

        public void InsertHomepageItem(HomepageItem entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            _homepageItemRepository.Insert(entity);
        }

        public void UpdateHomepageItem(HomepageItem entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            _homepageItemRepository.Update(entity);
        }

        public void DeleteHomepageItem(HomepageItem entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            _homepageItemRepository.Delete(entity);
        }

        #endregion
    }
}

/*
 * Serves lookbook pages built from collections: a navigation partial with one thumbnail per
 * collection, and an index page that finds a collection by its system name and lists its items
 * with picture URLs. Both actions read the collection list through GetCollections, which caches
 * the result of GetCollections(1) per working language and current store. Collection items are
 * fetched from the collection service on every request without caching. Picture IDs are turned
 * into URLs by getImage, which gives an empty string when no picture is found.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Helpers;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Shipping;
using Albelio.Services.Catalog;
using Albelio.Services.Customers;
using Albelio.Services.Fenmetor.Collection;
using Albelio.Services.Fenmetor.External;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Seo;
using Albelio.Services.Shipping;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Models.Fenmetor.Lookbook;
using System;
using System.Web.Mvc;

namespace Albelio.Web.Controllers
{
    public class LookbookController : BasePublicController
    {
        private ICollectionService _collectionService;
        private IPictureService _pictureService;
        private readonly ICacheManager _cacheManager;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly MediaSettings _mediaSettings;

        public LookbookController(ICollectionService collectionService, IPictureService pictureService, ICacheManager cacheManager, IWorkContext workContext, IStoreContext storeContext, MediaSettings mediaSettings)
        {
            this._collectionService = collectionService;
            this._pictureService = pictureService;
            this._cacheManager = cacheManager;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._mediaSettings = mediaSettings;
        }

        /// <summary>
        /// The cache key joins the language and store IDs, so language 2 in store 1 uses
        /// "FENMETOR.LOOKBOOK_COLLECTIONS_2_1". The factory runs only on a cache miss, and each
        /// language/store pair keeps its own list.
        /// </summary>
        private IList<Albelio.Services.Fenmetor.Collection.Collection> GetCollections()
        {
            return _cacheManager.Get($"FENMETOR.LOOKBOOK_COLLECTIONS_{_workContext.WorkingLanguage.Id}_{_storeContext.CurrentStore.Id}", () =>
            {
                return _collectionService.GetCollections(1).ToList();
            });
        }

        /// <summary>
        /// Returns "" rather than null when the lookup finds nothing, so views always get a string
        /// for an image URL.
        /// </summary>
        private string getImage(int id)
        {
            var picture = _pictureService.GetPictureById(id);
            if (picture != null)
            {
                return this._pictureService.GetPictureUrl(picture);
            }
            return "";
        }

        [ChildActionOnly]
        public ActionResult Navigation(bool? isMobile = false)
        {
            // ViewBag.isMobile is set only when isMobile is true. For false or null it stays
            // unset, so the view must treat a missing value as not mobile.
            if (isMobile.HasValue)
            {
                if (isMobile.Value)
                {
                    this.ViewBag.isMobile = "true";
                }
            }

            var collections = GetCollections();
            Dictionary<int, string> Thumbnails = new Dictionary<int, string>();
            // Items are fetched once, with a null collection argument, and then filtered in memory
            // by CollectionId for each collection, instead of making one service call per
            // collection.
            var listCollectionItems = _collectionService.GetCollectionItems(null, true);

            foreach (var c in collections)
            {
                if (listCollectionItems != null)
                {
                    var itemsCategory = listCollectionItems.Where(x => x.CollectionId == c.Id).OrderBy(y => y.DisplayOrder);
                    if (itemsCategory != null)
                    {
                        // A collection with no matching items gets no Thumbnails entry, so the
                        // view must check for the key before reading it.
                        if (itemsCategory.Count() > 0)
                        {
                            // The item with the lowest DisplayOrder gives the thumbnail. For
                            // collection 5 with items at DisplayOrder 3 and 1, the order-1 item's
                            // picture is used.
                            var data = itemsCategory.FirstOrDefault();
                            // A null PictureId gives an empty URL without calling the picture
                            // service.
                            var img = data.PictureId == null ? "" : getImage(data.PictureId.Value);
                            Thumbnails.Add(c.Id, img);
                        }
                    }
                }
            }

            this.ViewBag.Thumbnails = Thumbnails;

            return PartialView(collections);
        }

        public ActionResult Index(string seoname)
        {
            if (!string.IsNullOrEmpty(seoname))
            {
                var collections = GetCollections();
                // Matching ignores case, so "Summer" in the URL finds a collection whose
                // SystemName is "summer". If nothing matches, control falls through to the
                // model-less view below.
                Albelio.Services.Fenmetor.Collection.Collection collection = collections.FirstOrDefault(c => c.SystemName.Equals(seoname, StringComparison.OrdinalIgnoreCase));

                if (collection != null)
                {
             
                    var lvm = new LookViewModel { CollectionName = collection.Name, CollectionDescription = collection.Description, CollectionSeoName = collection.SystemName, CollectionTitle = collection.Title };


                    // Items keep the order the service returns; unlike Navigation, nothing is
                    // sorted here.
                    var items = _collectionService.GetCollectionItems(collection.Id, true);
                    if (items != null)
                    {
                        // TotalLooks counts every item returned, before any projection.
                        lvm.TotalLooks = items.Count();
                        // Each item needs a Category value, because .Value on a null Category
                        // throws. Every projected item starts with isSelected false.
                        lvm.Look = items.Select(item => new Item()
                        {
                            Id = item.Id,
                            CollectionId = item.CollectionId,
                            Category = item.Category.Value,
                            Name = item.Name,
                            Title = item.Title,
                            Description = item.Description,
                            Body = item.Body,
                            ImageUrl = item.PictureId == null ? "" : getImage(item.PictureId.Value),
                            MetaDescription = item.MetaDescription,
                            MetaTitle = item.MetaTitle,
                            MetaKeywords = item.MetaKeywords,
                            SystemName = item.SystemName,
                            isSelected = false,
                        }).ToList();
                    }

                    return View(lvm);
                }
            }
         

            // Reached when seoname is empty or no collection matches; the view then gets no model.
            return View();
        }
    }
}

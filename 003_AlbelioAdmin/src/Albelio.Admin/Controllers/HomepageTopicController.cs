/*
 * Serves the admin grid for the picture items of each homepage. Index lists every homepage with
 * two unsaved starter items, and the grid then calls Read, Insert, Update and Delete for a
 * homepage and viewport. Every action first checks the ManageTopics permission and returns the
 * access-denied view if it fails. Items and pictures are linked by PictureId: Read needs each
 * picture to build its URL, Insert renames and retitles the chosen picture after saving the item,
 * and Delete removes the picture before the item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Admin.Models.Fenmetor.Homepage;
using Albelio.Admin.Models.Fenmetor.Topics;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Services.Configuration;
using Albelio.Services.Fenmetor.Homepage;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Framework.Security;

namespace Albelio.Admin.Controllers
{
    public partial class HomepageTopicController : BaseAdminController
    {
        #region Fields

        private readonly IHomepageService _homepageService;
        private readonly IPermissionService _permissionService;
        private readonly ISettingService _settingService;
        private Services.Media.IPictureService _pictureService;

        #endregion

        #region Constructors

        public HomepageTopicController(IHomepageService homepageservice,
            IPermissionService permissionService, Services.Media.IPictureService pictureService, ISettingService settingService)
        {
            _homepageService = homepageservice;
            _permissionService = permissionService;
            _settingService = settingService;
            this._pictureService = pictureService;
        }

        /// <summary>
        /// Builds two unsaved items (Id 0, no picture, DisplayOrder 99) titled with the homepage
        /// name, one for viewport 0 and one for viewport 2; viewport 1 gets no starter item.
        /// </summary>
        private List<HomepageTopicItemModel> GetInitialItems(int homepageid, string title)
        {

            List<HomepageTopicItemModel> Items = new List<HomepageTopicItemModel>();
            Items.Add(new HomepageTopicItemModel
            {
                Id = 0,
                HomepageId = homepageid,
                Title = title,
                DisplayOrder = 99,
                PictureId = 0,
                Viewport = 0, //mobile
            });

            Items.Add(new HomepageTopicItemModel
            {
                Id = 0,
                HomepageId = homepageid,
                Title = title,
                DisplayOrder = 99,
                PictureId = 0,
                Viewport = 2,
            });

            return Items;
        }
        #endregion
        
        #region Methods

        public ActionResult Index()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            var homepages = _homepageService.GetHomepages(published: false).ToList();
            // Each homepage becomes a row model whose Items list holds only the two starter items,
            // not stored ones; stored items are fetched per grid through Read.
            var models = homepages.Select(x => new HomepageTopicModel
            {
                Id = x.Id,
                Category = x.Category,
                Name = x.Name,
                DisplayOrder = x.DisplayOrder,
                Published = x.Published,
                Items = GetInitialItems(x.Id, x.Name)
            }).ToList();

            return View(models);
        }

        /// <summary>
        /// The DataSourceRequest is not used for paging, so all items for the homepage and viewport
        /// are returned and Total equals their count.
        /// </summary>
        [HttpPost]
        public ActionResult Read(DataSourceRequest command, int homepageid, int viewport)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            var items = _homepageService.GetHomepageItems(homepageid: homepageid, viewport: viewport);

            var models = items.Select(x =>
            {
                // An item whose picture cannot be found throws, so one missing picture fails the
                // whole grid read instead of dropping just that row.
                var picture = _pictureService.GetPictureById(x.PictureId);
                if (picture == null)
                    throw new System.Exception("Picture cannot be loaded");

                var itemModel = new HomepageTopicItemModel
                {
                    HomepageId = homepageid,
                    Id = x.Id,
                    NavigateTo = x.NavigateTo,
                    DisplayOrder = x.DisplayOrder,
                    Title = x.Title,
                    PictureId = x.PictureId,
                    Viewport = x.Viewport,
                    PictureUrl = _pictureService.GetPictureUrl(picture)
                };

                return itemModel;
            }).ToList();

            var gridModel = new DataSourceResult
            {
                Data = models,
                Total = models.Count
            };
            return Json(gridModel);

        }

        /// <summary>
        /// ValidateInput(false) lets posted fields contain markup without request validation
        /// rejecting them.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Insert(HomepageTopicItemModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // PictureId 0 means no picture was chosen, and the item is rejected before anything is
            // saved.
            if (model.PictureId == 0)
                throw new System.ArgumentException();

            var picture = _pictureService.GetPictureById(model.PictureId);
            if (picture == null)
                throw new System.ArgumentException("No picture found with the specified id");

            var h_item = new HomepageItem
            {
                HomepageId = model.HomepageId,
                NavigateTo = model.NavigateTo,
                Viewport = model.Viewport,
                PictureId = model.PictureId,
                Title = model.Title,
                DisplayOrder = model.DisplayOrder
            };
            // The item is saved before the picture is updated, so an exception in UpdatePicture
            // leaves the item stored.
            _homepageService.InsertHomepageItem(h_item);

            // The SEO name comes from viewport and homepage id: homepage 5 gives home_m_5 for
            // viewport 0, home_tab_5 for viewport 1 and home_5 for any other viewport.
            var seoFileName = "home_" + model.HomepageId.ToString();
            if (model.Viewport == 0) // mobile
            {
                seoFileName = "home_m_" + model.HomepageId.ToString();
            }
            else if (model.Viewport == 1) //tablet
            {
                seoFileName = "home_tab_" + model.HomepageId.ToString();
            }

            // Rewrites the picture with its own binary and MIME type, changing the SEO file name
            // and passing the item title for both text arguments that follow it.
            _pictureService.UpdatePicture(picture.Id,
                            _pictureService.LoadPictureBinary(picture),
                            picture.MimeType,
                            seoFileName,
                            model.Title,
                            model.Title,
                            true,
                            false);

            return Json(new { success = true }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        
        [AdminAntiForgery(true)]
        public ActionResult Update(HomepageTopicItemModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // Only Title, NavigateTo and DisplayOrder are copied, so HomepageId, Viewport and
            // PictureId keep their stored values; changing an item's picture takes a delete and a
            // new insert.
            var item = _homepageService.GetHomepageItem(model.Id);
            if (item != null)
            {
                item.Title = model.Title;
                item.NavigateTo = model.NavigateTo;
                item.DisplayOrder = model.DisplayOrder;
            }
            _homepageService.UpdateHomepageItem(item);

            return new NullJsonResult();
        }

        [HttpPost]
        public ActionResult Delete(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // An unknown id changes nothing and still returns an empty JSON result.
            var item = _homepageService.GetHomepageItem(id);
            if (item != null)
            {
                var picture = _pictureService.GetPictureById(item.PictureId);
                // A missing picture throws before DeleteHomepageItem runs, so the item stays in
                // place.
                if (picture == null)
                    throw new System.ArgumentException("No picture found with the specified id");

                _pictureService.DeletePicture(picture);
                _homepageService.DeleteHomepageItem(item);
            }

            return new NullJsonResult();
        }
        #endregion
    }
}

/*
 * Admin MVC controller for sizes: listing, creating, editing and deleting Size records through
 * ISizeService, and assigning sizes to categories. Each action that checks permissions asks
 * IPermissionService for the ManageTopics permission before using the service and returns the
 * access-denied view when it is refused. Create, Edit and Delete finish by redirecting to All,
 * whose grid reads its rows from the List action as JSON. SizesPerCategory renders the size
 * checklist for a category, and SaveSizeMapping receives the chosen ids from it as a
 * comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Services.Fenmetor.Size;
using Albelio.Admin.Models.Fenmetor.Size;
using Albelio.Services.Security;
using System.Web.Routing;
using Albelio.Web.Framework.Controllers;
using Albelio.Services.Directory;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Media;
using Albelio.Services.Configuration;
using Albelio.Web.Framework.Kendoui;
using Albelio.Services.Orders;
using Albelio.Core.Domain.Orders;
using Albelio.Services.Payments;
using Albelio.Services.Shipping;
using Albelio.Services.Seo;
using Albelio.Core.Domain.Shipping;
using Albelio.Web.Framework;
using System.Web.UI;
using Albelio.Services.Helpers;
using Albelio.Core;
using Albelio.Services.Messages;
using Albelio.Admin.Models.Common;

namespace Albelio.Admin.Controllers
{
    public class SizeController : BaseAdminController
    {
        private readonly IPermissionService _permissionService;
        /// <summary>
        /// Size service used by every data action; it is assigned only in the constructor.
        /// </summary>
        private ISizeService _service;

        public SizeController(IPermissionService permissionService,
            ISizeService sizeService
            )
        {
            this._permissionService = permissionService;
            this._service = sizeService;
        }
        public ActionResult All()
        {
            return View();
        }

        [HttpPost]
        public ActionResult List(DataSourceRequest command, Size model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();
            // GetSize(0) returns the whole result set, so Total is simply the count of returned
            // rows rather than a paged total.
            var size = _service.GetSize(0);
            var gridModel = new DataSourceResult
            {
                Data = size,
                Total = size.Count
            };
            return Json(gridModel);
        }

        public ActionResult Create()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // Published starts as true so a new record's form shows it as published by default.
            var model = new Size();

            model.Published = true;
            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [ValidateAntiForgeryToken]
        public ActionResult Create(Size model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // TryUpdateModel binds the form values onto the model again and reports whether
            // binding succeeded; the record is inserted only when both checks pass.
            if (ModelState.IsValid && TryUpdateModel(model))
            {
                // Type and Published are forced on every insert, so the form cannot change them.
                model.Type = 1;
                model.Published = true;
                _service.Insert(model);
                SuccessNotification("Saved! A new record has been added");
                return RedirectToAction("All");
            }
            return View(model);
        }

        /// <summary>
        /// Copies the seven shown fields into a new Size, so the view receives a separate instance
        /// rather than the object returned by GetById.
        /// </summary>
        private Size MapToModel(Size size)
        {
            var modelSize = new Size();
            modelSize.Id = size.Id;
            modelSize.Published = size.Published;
            modelSize.Type = size.Type;
            modelSize.Size1 = size.Size1;
            modelSize.Bust = size.Bust;
            modelSize.Hip = size.Hip;
            modelSize.Waist = size.Waist;
            return modelSize; 
        }
        public ActionResult Edit(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();
        
            var size = _service.GetById(id);
            // An unknown id sends the user back to the list instead of showing an empty form.
            if (size == null)
                return RedirectToAction("All");

            var modelSize = MapToModel(size);   
            return View(modelSize);
        }
   
        
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(Size model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // An invalid form is shown again with the user's input instead of being redirected.
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            if (TryUpdateModel(model))
            {
                var update = _service.Update(model);
                // Update returns an int, and only the value 1 is treated as success; any other
                // value shows the error notification, but the redirect happens either way.
                if (update == 1)
                    SuccessNotification("Record has been updated!");
                else
                    ErrorNotification("Opps...something went wrong. Please try again!");
            }
            return RedirectToAction("All");
        }
        [HttpPost]
        public ActionResult Delete(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            _service.Delete(id);
            SuccessNotification("Record is deleted");
            return RedirectToAction("All");
        }
        [NonAction]
        private IList<SizeMappingModel> GetMapping(int id)
        {
            // Builds one checklist row per size returned by GetSize(1), the same value Create
            // stores in Type; Type.Value throws if a returned size has no Type.
            var sizeList = _service.GetSize(1).Select(x => new SizeMappingModel
            {
                Id = x.Id,
                Type = x.Type.Value,
                Bust = x.Bust,
                Waist = x.Waist,
                Hip = x.Hip,
                Size1 = x.Size1
                

            }).ToList();
            var size_categoryMapping = _service.GetSizeMapping(id);
            if (size_categoryMapping != null)
            {
                foreach (var map in size_categoryMapping)
                {
                    // First throws if a mapping names a SizeId that is not in the list, and
                    // duplicate mappings just set the same flag again.
                    sizeList.First(s => s.Id.Equals(map.SizeId)).Selected = true;

                }
            }
            return sizeList;
        }
        public ActionResult SizesPerCategory(int id)
        {
            return PartialView(GetMapping(id));
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult SaveSizeMapping(string selectedSizes, int catid)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // A null, empty or whitespace selection skips saving and returns status "error".
            if (!string.IsNullOrWhiteSpace(selectedSizes))
            {
                // For example, "3,7" with catid 5 becomes two mappings, (5,3) and (5,7);
                // Convert.ToInt32 throws on a piece that is not a number, such as the empty piece
                // from a trailing comma.
                string[] sIds = selectedSizes.Split(',');
                if (sIds.Count() > 0)
                {
                    var sizeMappingModel = new List<Size_Category_Mapping>();

                    foreach (var s in sIds)
                    {
                        sizeMappingModel.Add(new Size_Category_Mapping
                        {
                            CategoryId = catid,
                            SizeId = Convert.ToInt32(s)
                        }
                            );
                    }
                    // All mappings for the category are handed to UpdateSizeMapping in one call.
                    _service.UpdateSizeMapping(sizeMappingModel);
                    return new JsonResult { Data = new { status = "success" } };
                }
            }
            return new JsonResult { Data = new { status = "error" } };
        }
    }
}

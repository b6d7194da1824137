/*
 * Handles press records, each with a title, date, display order and a picture, through JSON
 * endpoints behind one admin page. The GET Index renders a form with default values. The page
 * posts to Add, Update and Delete, and to the POST Index, which lists the records for the grid.
 * Every action except the GET Index checks the topic-management permission first. Writes keep the
 * linked picture in step: Add and Update set its SEO filename from the press title, and Delete
 * removes the picture along with the record.
 */
using Albelio.Admin.Models.Fenmetor.Press;
using Albelio.Core;
using Albelio.Services.Fenmetor.Press;
using Albelio.Services.Media;
using Albelio.Services.Security;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Framework.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    public class PressController : BaseAdminController
    {
        private readonly IPermissionService _permissionService;
        private IPressService _pressService;
        private IPictureService _pictureService;

        #region Constructor

        public PressController(IPermissionService permissionService,
                                IPressService pressService,
                                IPictureService pictureService
                                )
        {
            this._permissionService = permissionService;
            this._pressService = pressService;
            this._pictureService = pictureService;
        }

        #endregion Constructor

        #region Press Methods

        //Add Press
        [HttpPost, ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Add(PressModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();
            // A PictureId of 0 is rejected before any lookup. Both checks here run before the
            // insert, so a bad picture id leaves nothing written.
            if (model.PictureId == 0)
                throw new ArgumentException();
            var picture = _pictureService.GetPictureById(model.PictureId);
            if (picture == null)
                throw new ArgumentException("No picture found with the specified id");

            Press press = new Press();
            press.PictureId = model.PictureId;
            press.Title = model.Title;
            press.DisplayOrder = model.DisplayOrder;
            press.PressDate = model.PressDate;
            // The record is inserted first, then the picture is rewritten from its own binary and
            // MIME type. Its SEO name comes from the title, and the title is also passed as both
            // of the next two text values.
            _pressService.Insert(press);

            _pictureService.UpdatePicture(picture.Id,
                    _pictureService.LoadPictureBinary(picture),
                                                 picture.MimeType,
                                                 _pictureService.GetPictureSeName(model.Title),
                                                 model.Title,
                                                 model.Title, true, false);

            return Json(new { Result = true }, JsonRequestBehavior.AllowGet);
        }

        //Upadte Press
        [HttpPost, AdminAntiForgery(true)]
        public ActionResult Update(PressLineModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // Only Id, PressDate, Title and DisplayOrder are set on the entity passed to the
            // service; the posted PictureId is used only for the rename below.
            Press press = new Press();
            press.Id = model.Id;
            press.PressDate = model.PressDate;
            press.Title = model.Title;
            press.DisplayOrder = model.DisplayOrder;

            var retVal = _pressService.Update(press);

            // The rename happens only when the service returns exactly 1. An unknown picture id
            // then throws after the record has already been updated.
            if (retVal == 1)
            {
                var picture = _pictureService.GetPictureById(model.PictureId);
                if (picture == null)
                    throw new ArgumentException("No picture found with the specified id");
                _pictureService.SetSeoFilename(picture.Id, _pictureService.GetPictureSeName(model.Title));
            }

            return new NullJsonResult();
        }

        //Delete Press
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            //Delete
            var press = _pressService.GetById(id);

            if (press != null)
            {
                // The press record is deleted before its picture is fetched, so a missing picture
                // throws only after the record is gone. An unknown press id does nothing.
                _pressService.Delete(press.Id);

                var picture = _pictureService.GetPictureById(press.PictureId);
                if (picture == null)
                    throw new ArgumentException("No picture found with the specified id");
                //delete a picture
                _pictureService.DeletePicture(picture);
            }

            return new NullJsonResult();
        }

        //List Press
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(DataSourceRequest command)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            var records = _pressService.GetRecords();

            var gridModel = new List<PressLineModel>();
            // Each row needs its picture. A single record whose picture cannot be loaded throws
            // and fails the whole list.
            for (int i = 0; i < records.Count; i++)
            {
                var p = records[i];

                var picture = _pictureService.GetPictureById(p.PictureId);
                if (picture == null)
                    throw new Exception("Picture cannot be loaded");

                var model = new PressLineModel
                {
                    Id = p.Id,
                    PictureId = p.PictureId,
                    PictureUrl = _pictureService.GetPictureUrl(picture, 0),
                    DisplayOrder = p.DisplayOrder,
                    Title = p.Title,
                    PressDate = p.PressDate.GetValueOrDefault()
                };

                gridModel.Add(model);
            }

            var gridModelResult = new DataSourceResult
            {
                Data = gridModel.ToList(),
                Total = gridModel.Count
            };

            return Json(gridModelResult);
        }

        //Index
        public ActionResult Index() => View(new PressModel
        {
            DisplayOrder = 100,
            PressDate = DateTime.Now
        });

        #endregion Press Methods
    }
}

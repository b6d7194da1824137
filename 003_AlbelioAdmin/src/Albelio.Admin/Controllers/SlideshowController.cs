/*
 * Backs the admin slideshow screen: Index renders a page with a language filter list, List feeds a
 * paged grid as JSON, and SaveSlideshow, EditSlideshow and DeleteSlideshow create, load and remove
 * single records by id. Saving reads a JSON model from a form field alongside any uploaded files.
 * Uploads are stored through PictureAddNew, and the resulting picture id is linked to the record.
 * The slideshow and picture services hold all persistent state. The actions answer with JSON and
 * use 0 to signal that nothing was found or saved.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Models.Slideshow;
using Albelio.Core;
using Albelio.Services.Slideshow;
using Albelio.Web.Framework.Kendoui;
using Albelio.Services.Media;
using Albelio.Services.Localization;
using Albelio.Services.Events;
using Albelio.Core.Domain.Slideshow;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Localization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace Albelio.Admin.Controllers
{
    public class SlideshowController : BaseAdminController
    {
        #region Fields
        private readonly ISlideshowService _slideshowService;
        private readonly ILanguageService _languageService;
        private readonly IEventPublisher _eventPublisher;
        private readonly IPictureService _pictureService;
        #endregion

        #region Constructors
        public SlideshowController(ISlideshowService slideshowService, ILanguageService languageService,
            IEventPublisher eventPublisher, IPictureService pictureService)
        {
            this._slideshowService = slideshowService;
            this._languageService = languageService;
            this._eventPublisher = eventPublisher;
            this._pictureService = pictureService;
        }
        #endregion
        /// <summary>
        /// Builds the filter dropdown from a leading placeholder entry with an empty value, then
        /// one entry per language returned by GetAllLanguages(true), in that order, with the
        /// language id as the value.
        /// </summary>
        public ActionResult Index()
        {
            var model = new SlideshowModel();
            var lstLanguage = _languageService.GetAllLanguages(true).ToList();
            model.AvailableLanguages.Add(new SelectListItem() {Text = "--//--", Value = "" });
            foreach (var item in lstLanguage)
            {
                model.AvailableLanguages.Add(new SelectListItem()
                {
                    Text = item.Name,
                    Value = item.Id.ToString()
                });
            }
            return View(model);
        }

        /// <summary>
        /// Answers the grid's POST with one page of slideshows filtered by keyword and language. It
        /// also sends a total so the grid can size its pager.
        /// </summary>
        [HttpPost]
        public virtual ActionResult List(DataSourceRequest command, SlideshowModel model)
        {
            var gridModel = new DataSourceResult();

            // The grid's page number is reduced by one before the call, so grid page 1 asks the
            // service for page index 0.
            var lstLanguages = _slideshowService.GetAllSlideshow(model.KeyWork, model.LanguageId, command.Page - 1, command.PageSize);
            // Select is deferred, so this projection runs while Json serializes the result. It
            // writes the language name and picture URL onto each returned item itself rather than
            // building a separate model.
            gridModel.Data = lstLanguages.Select(x =>
            {
                var languageModel = x;
                var attribute = _pictureService.GetPictureById(x.PictureId);
                languageModel.LanguageName = x.Language.Name;
                languageModel.UrlImage = _pictureService.GetPictureUrl(attribute, 1000);
                languageModel.Short = x.Short;
                languageModel.PositionPicture = x.PositionPicture;
                // Clearing Language after its name has been copied keeps the related language
                // object out of the serialized row.
                languageModel.Language = null;
                return languageModel;
            });
            // Total is taken from the paged list's TotalCount rather than from counting the rows
            // projected above.
            gridModel.Total = lstLanguages.TotalCount;

            return Json(gridModel);
        }

        /// <summary>
        /// Creates or updates one slideshow from a multipart post and returns its id as JSON. If
        /// any step throws, it returns 0 instead.
        /// </summary>
        [HttpPost]

        public virtual ActionResult SaveSlideshow()
        {
            try
            {
                // The record arrives as a JSON string in the form field named model, because the
                // same request can also carry image files.
                var jsonresource = Request.Form["model"];
                var slideShow = new Core.Domain.Slideshow.Slideshow();

                var fieldFormat = "dd/MM/yyyy";
                // Dates inside that JSON are parsed with the day/month/year pattern dd/MM/yyyy.
                var isoformat = new IsoDateTimeConverter { DateTimeFormat = fieldFormat };

                SlideshowModel model = JsonConvert.DeserializeObject<SlideshowModel>(jsonresource, isoformat);

                // By default the record keeps the picture id sent by the client, and that id
                // changes only when files are uploaded.
                var pictureId = model.Pictureid;

                if (Request.Files.Count > 0)
                {
                    // When an upload replaces an existing picture and the model has no Url, the
                    // old picture is deleted and the id reset to 0. If the new upload then yields
                    // no picture, the record ends up with picture id 0.
                    if (model != null && string.IsNullOrEmpty(model.Url) && model.Pictureid > 0)
                    {
                        Picture getimg = _pictureService.GetPictureById(model.Pictureid);
                        if (getimg != null)
                            _pictureService.DeletePicture(getimg);
                        pictureId = 0;
                    }

                    // Every uploaded file is stored, but pictureId is overwritten on each pass, so
                    // with two files only the second file's id ends up on the record.
                    foreach (string filename in Request.Files)
                    {
                            pictureId = PictureAddNew(Request.Files[filename]);
                    }
                }
                

                // A positive Id means update: the stored record is loaded and overwritten field by
                // field. Otherwise the fresh entity created above is filled and inserted.
                if (model != null && model.Id > 0)
                {
                    slideShow = _slideshowService.GetSlideshowById(model.Id);
                    // CreateDate is set to the current UTC time on updates as well as on inserts.
                    slideShow.CreateDate = DateTime.UtcNow;
                    slideShow.Published = model.Published;
                    slideShow.IsActive = model.IsActive;
                    slideShow.PictureId = pictureId;
                    slideShow.PositionPicture = model.PositionPicture;
                    slideShow.Title = model.Title;
                    slideShow.Short = model.Short;
                    // The model's DisplayNumber is stored in the entity's Number field.
                    slideShow.Number = model.DisplayNumber;
                    slideShow.LanguageId = model.LanguageId;
                    _slideshowService.UpdateSlideshow(slideShow);
                }
                else
                {
                    slideShow.CreateDate = DateTime.UtcNow;
                    slideShow.Published = model.Published;
                    slideShow.IsActive = model.IsActive;
                    slideShow.PictureId = pictureId;
                    slideShow.Title = model.Title;
                    slideShow.PositionPicture = model.PositionPicture;
                    slideShow.Short = model.Short;
                    slideShow.Number = model.DisplayNumber;
                    slideShow.LanguageId = model.LanguageId;
                    _slideshowService.InsertSlideshow(slideShow);
                }

                // Returns the record's Id after the service call. Any exception is caught below
                // and answered with 0.
                return Json(slideShow.Id);
            }
            catch (Exception)
            {
                return Json(0);
            }
        }

        /// <summary>
        /// Loads one slideshow for the edit form and returns it as a view model with its picture
        /// URL. AllowGet lets this JSON be fetched with a GET request.
        /// </summary>
        public ActionResult EditSlideshow(SlideshowModel model)
        {
            if (model != null && model.Id > 0)
            {
                var slideShow = _slideshowService.GetSlideshowById(model.Id);
                if (slideShow != null)
                {
                    Picture attribute = _pictureService.GetPictureById(slideShow.PictureId);
                    var returnModel = new SlideshowViewModel()
                    {
                        Id = slideShow.Id,
                        CreateDate = slideShow.CreateDate,
                        IsActive = slideShow.IsActive,
                        LanguageId = slideShow.LanguageId,
                        Number = slideShow.Number,
                        PictureId = slideShow.PictureId,
                        Published = slideShow.Published,
                        PositionPicture = slideShow.PositionPicture,
                        Title = slideShow.Title,
                        Short = slideShow.Short,
                        UrlImage = _pictureService.GetPictureUrl(attribute, 1000)
                    };
                    return Json(returnModel,JsonRequestBehavior.AllowGet);
                }
            }
            // 0 covers both cases: a missing or non-positive id, and an id with no stored record.
            return Json(0,JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Deletes the slideshow with the posted id and echoes that id back. It returns 0 when the
        /// id is not positive or no record matches.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteSlideshow(SlideshowModel model)
        {
            if (model != null && model.Id > 0)
            {
                var slideShow = _slideshowService.GetSlideshowById(model.Id);
                if (slideShow != null)
                {
                    _slideshowService.DeleteSlideshow(slideShow);
                    return Json(model.Id, JsonRequestBehavior.AllowGet);
                }
            }
            return Json(0, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Stores one uploaded file as a picture and returns the new picture's id. It returns 0
        /// when the file is null or the service returns no picture.
        /// </summary>
        protected virtual int PictureAddNew(HttpPostedFileBase file)
        {
            Stream fileStream = null;
            var fileName = "";
            var contentType = "";
            if (file != null)
            {
                fileStream = file.InputStream;
                fileName = System.IO.Path.GetFileName(file.FileName);
                contentType = file.ContentType;
                // The buffer is sized to the stream's full length and filled by a single Read
                // call.
                var fileBinary = new byte[fileStream.Length];
                fileStream.Read(fileBinary, 0, fileBinary.Length);

                var fileExtension = System.IO.Path.GetExtension(fileName);
                if (!String.IsNullOrEmpty(fileExtension))
                    fileExtension = fileExtension.ToLowerInvariant();
                // A content type is inferred from the lowercased extension only when the upload
                // arrived without one. For example, photo.JPG gives .jpg and so ImageJpeg.
                if (String.IsNullOrEmpty(contentType))
                {
                    switch (fileExtension)
                    {
                        case ".bmp":
                            contentType = MimeTypes.ImageBmp;
                            break;
                        case ".gif":
                            contentType = MimeTypes.ImageGif;
                            break;
                        case ".jpeg":
                        case ".jpg":
                        case ".jpe":
                        case ".jfif":
                        case ".pjpeg":
                        case ".pjp":
                            contentType = MimeTypes.ImageJpeg;
                            break;
                        case ".png":
                            contentType = MimeTypes.ImagePng;
                            break;
                        case ".tiff":
                        case ".tif":
                            contentType = MimeTypes.ImageTiff;
                            break;
                        // An unrecognised extension leaves the content type empty, and the picture
                        // is still inserted with it.
                        default:
                            break;
                    }
                }
                var picture = _pictureService.InsertPicture(fileBinary, contentType, null);
                if (picture != null)
                    return picture.Id;
            }
            return 0;
        }


    }
}

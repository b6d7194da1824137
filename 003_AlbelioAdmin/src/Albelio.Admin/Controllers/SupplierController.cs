/*
 * Backs the admin supplier screen in the same shape as the slideshow screen: Index serves the page
 * with a language picker, List returns a paged grid of suppliers as JSON, and the save, edit and
 * delete actions work on single suppliers by id. SaveSupplier takes a JSON model from the form
 * plus optional image uploads. It turns each upload into a picture through PictureAddNew and
 * stores the resulting picture id on the supplier along with its link URL. Every action replies
 * with JSON, with 0 standing for not found or not saved.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Models.Supplier;
using Albelio.Core;
using Albelio.Services.Supplier;
using Albelio.Web.Framework.Kendoui;
using Albelio.Services.Media;
using Albelio.Services.Localization;
using Albelio.Services.Events;
using Albelio.Core.Domain.Supplier;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Localization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace Albelio.Admin.Controllers
{
    public class SupplierController : BaseAdminController
    {
        #region Fields
        private readonly ISupplierService _supplierService;
        private readonly ILanguageService _languageService;
        private readonly IEventPublisher _eventPublisher;
        private readonly IPictureService _pictureService;
        #endregion

        #region Constructors
        public SupplierController(ISupplierService supplierService, ILanguageService languageService,
            IEventPublisher eventPublisher, IPictureService pictureService)
        {
            this._supplierService = supplierService;
            this._languageService = languageService;
            this._eventPublisher = eventPublisher;
            this._pictureService = pictureService;
        }
        #endregion
        /// <summary>
        /// Prepares the page model, whose language list starts with a placeholder entry with an
        /// empty value, followed by each language's name with its id as the value.
        /// </summary>
        public ActionResult Index()
        {
            var model = new SupplierModel();
            var lstLanguage = _languageService.GetAllLanguages(true).ToList();
            model.AvailableLanguages.Add(new SelectListItem() { Text = "--//--", Value = "" });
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
        /// Returns one grid page of suppliers matching the posted keyword and language. It also
        /// returns the paged list's TotalCount for the pager.
        /// </summary>
        [HttpPost]
        public virtual ActionResult List(DataSourceRequest command, SupplierModel model)
        {
            var gridModel = new DataSourceResult();

            // Subtracting one turns the grid's page number into the service's page index, so page
            // 3 becomes index 2.
            var lstLanguages = _supplierService.GetAllSupplier(model.KeyWork, model.LanguageId, command.Page - 1, command.PageSize);
            // The lambda runs lazily during serialization and writes the language name and picture
            // URL onto each returned supplier.
            gridModel.Data = lstLanguages.Select(x =>
            {
                var languageModel = x;
                var attribute = _pictureService.GetPictureById(x.PictureId);
                languageModel.LanguageName = x.Language.Name;
                languageModel.UrlImage = _pictureService.GetPictureUrl(attribute, 1000);
                // Language is nulled after its name has been copied, so the serialized row holds
                // only the name and not the whole language object.
                languageModel.Language = null;
                return languageModel;
            });
            gridModel.Total = lstLanguages.TotalCount;

            return Json(gridModel);
        }

        /// <summary>
        /// Saves a supplier posted as multipart form data. The reply is its id, or 0 when anything
        /// throws.
        /// </summary>
        [HttpPost]

        public virtual ActionResult SaveSupplier()
        {
            try
            {
                // The supplier fields come as JSON text in the form field model, with any image
                // files posted beside it.
                var jsonresource = Request.Form["model"];
                var supplier = new Core.Domain.Supplier.Supplier();

                var fieldFormat = "dd/MM/yyyy";
                // Date strings in that JSON must follow dd/MM/yyyy to be read by the converter.
                var isoformat = new IsoDateTimeConverter { DateTimeFormat = fieldFormat };

                SupplierModel model = JsonConvert.DeserializeObject<SupplierModel>(jsonresource, isoformat);

                // The client's picture id stands unless this request carries files.
                var pictureId = model.Pictureid;

                if (Request.Files.Count > 0)
                {
                    // With files present, an empty Url and a positive picture id, the current
                    // picture is deleted and the id dropped to 0 before the new upload is stored.
                    if (model != null && string.IsNullOrEmpty(model.Url) && model.Pictureid > 0)
                    {
                        Picture getimg = _pictureService.GetPictureById(model.Pictureid);
                        if (getimg != null)
                            _pictureService.DeletePicture(getimg);
                        pictureId = 0;
                    }


                    // Each file is inserted in turn, and pictureId keeps only the id returned for
                    // the last file in the collection.
                    foreach (string filename in Request.Files)
                    {
                        pictureId = PictureAddNew(Request.Files[filename]);
                    }
                }

                // A positive Id updates the stored supplier in place. Any other id fills the new
                // entity and inserts it.
                if (model != null && model.Id > 0)
                {
                    supplier = _supplierService.GetSupplierById(model.Id);
                    // Updates also overwrite CreateDate with the current UTC time.
                    supplier.CreateDate = DateTime.UtcNow;
                    supplier.Published = model.Published;
                    supplier.IsActive = model.IsActive;
                    supplier.PictureId = pictureId;
                    supplier.Title = model.Title;
                    // LinkUrl is copied straight from the model, and DisplayNumber maps to the
                    // entity's Number.
                    supplier.LinkUrl = model.LinkUrl;
                    supplier.Number = model.DisplayNumber;
                    supplier.LanguageId = model.LanguageId;
                    _supplierService.UpdateSupplier(supplier);
                }
                else
                {
                    supplier.CreateDate = DateTime.UtcNow;
                    supplier.Published = model.Published;
                    supplier.IsActive = model.IsActive;
                    supplier.PictureId = pictureId;
                    supplier.Title = model.Title;
                    supplier.LinkUrl = model.LinkUrl;
                    supplier.Number = model.DisplayNumber;
                    supplier.LanguageId = model.LanguageId;
                    _supplierService.InsertSupplier(supplier);
                }

                // Replies with the supplier's Id as it stands after the update or insert call.
                return Json(supplier.Id);
            }
            catch (Exception)
            {
                return Json(0);
            }
        }

        /// <summary>
        /// Returns one supplier as a view model with its picture URL for the edit form, or 0 when
        /// the id is not positive or unknown. GET is permitted.
        /// </summary>
        public ActionResult EditSupplier(SupplierModel model)
        {
            if (model != null && model.Id > 0)
            {
                var supplier = _supplierService.GetSupplierById(model.Id);
                if (supplier != null)
                {
                    Picture attribute = _pictureService.GetPictureById(supplier.PictureId);
                    var returnModel = new SupplierViewModel()
                    {
                        Id = supplier.Id,
                        CreateDate = supplier.CreateDate,
                        IsActive = supplier.IsActive,
                        LanguageId = supplier.LanguageId,
                        Number = supplier.Number,
                        LinkUrl = supplier.LinkUrl,
                        PictureId = supplier.PictureId,
                        Published = supplier.Published,
                        Title = supplier.Title,
                        UrlImage = _pictureService.GetPictureUrl(attribute, 1000)
                    };
                    return Json(returnModel,JsonRequestBehavior.AllowGet);
                }
            }
            return Json(0,JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Removes the supplier with the posted id and returns that id, or 0 when there is nothing
        /// to delete.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteSupplier(SupplierModel model)
        {
            if (model != null && model.Id > 0)
            {
                var supplier = _supplierService.GetSupplierById(model.Id);
                if (supplier != null)
                {
                    _supplierService.DeleteSupplier(supplier);
                    return Json(model.Id, JsonRequestBehavior.AllowGet);
                }
            }
            return Json(0, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Turns one posted file into a stored picture and returns its id. It returns 0 for a null
        /// file or when no picture comes back from the service.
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
                // The whole stream is copied into a byte array of its reported length with one
                // Read call.
                var fileBinary = new byte[fileStream.Length];
                fileStream.Read(fileBinary, 0, fileBinary.Length);

                var fileExtension = System.IO.Path.GetExtension(fileName);
                if (!String.IsNullOrEmpty(fileExtension))
                    fileExtension = fileExtension.ToLowerInvariant();
                // The extension fallback applies only to uploads sent without a content type. For
                // example, scan.TIF lowercases to .tif and maps to ImageTiff.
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
                        // Extensions not listed keep an empty content type, which is passed on to
                        // InsertPicture unchanged.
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

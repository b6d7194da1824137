/*
 * Serves the admin screens for customer work entries. Index builds the language filter, List
 * returns one page of records for a Kendo grid, and the edit, save and delete actions answer AJAX
 * calls with JSON. SaveCustomerWork reads the whole record as a JSON string from the form field
 * "model" and stores any uploaded files through PictureAddNew. It then inserts or updates,
 * depending on whether the posted Id is above zero. The record keeps only a PictureId, so List and
 * EditCustomerWork turn that id into a URL at size 1000. Save and delete report success with the
 * record's id and failure with 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Albelio.Admin.Models.CustomerWork;
using Albelio.Core.Domain.CustomerWork;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Media;
using Albelio.Services.CustomerWork;
using Albelio.Services.Events;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Web.Framework.Kendoui;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;


namespace Albelio.Admin.Controllers
{
    public class ClientsController : BaseAdminController
    {
        /// <summary>
        /// All four services come in through the constructor and are only read afterwards.
        /// </summary>
        private readonly ICustomerWorkService _customerWorkService;        
        private readonly ILanguageService _languageService;
        private readonly IEventPublisher _eventPublisher;
        private readonly IPictureService _pictureService;

        public ClientsController(ICustomerWorkService customerWorkService,ILanguageService languageService,
            IEventPublisher eventPublisher, IPictureService pictureService)
        {
            this._customerWorkService = customerWorkService;
            this._languageService = languageService;
            this._eventPublisher = eventPublisher;
            this._pictureService = pictureService;
        }

        // GET: Customer Work
        public ActionResult Index()
        {
            var model = new CustomerWorkModel();
            var languages = _languageService.GetAllLanguages(true);

            // The first option has an empty value, so the grid filter can be left without a
            // language.
            model.AvailableLanguages.Add(new SelectListItem
            {
                Text = "--//--",
                Value = "",
            });
            foreach (var language in languages)
            {
                model.AvailableLanguages.Add(new SelectListItem
                {
                    Text = language.Name,
                    Value = language.Id.ToString(),
                });
            }
            return View(model);
        }

        /// <summary>
        /// List Of Work
        /// </summary>
        [HttpPost]
        public virtual ActionResult List(DataSourceRequest command, CustomerWorkModel model)
        {
            // The grid's page number starts at 1 and the service's page index starts at 0, so grid
            // page 1 becomes index 0.
            var customerWorks = _customerWorkService.GetAllCustomerWork(model.KeyWork, languageId: model.LanguageId, pageIndex: command.Page - 1, pageSize: command.PageSize);
            var gridModel = new DataSourceResult
            {
                Data = customerWorks.Select(x =>
                {
                    // No copy is made: the loaded entity itself gets LanguageName and UrlImage
                    // set, and it is what gets serialized.
                    var customerViewModel = x;
                    var picture = _pictureService.GetPictureById(x.PictureId);
                    customerViewModel.LanguageName = x.Language.Name;
                    customerViewModel.UrlImage = _pictureService.GetPictureUrl(picture, 1000);
                    // The language name is copied first and the Language object is cleared after,
                    // so the JSON carries only the name. Swapping these two lines would read Name
                    // from null.
                    customerViewModel.Language = null;
                    return customerViewModel;
                }),
                Total = customerWorks.TotalCount
            };

            return Json(gridModel);
        }


        /// <summary>
        /// Add and update 
        /// </summary>
        [HttpPost]
        public virtual ActionResult SaveCustomerWork()
        {
            // Any exception in parsing, lookup or saving ends in a JSON 0, which the caller must
            // treat as failure.
            try
            {
                var modelFormJson = Request.Form["model"];
                var _customerWork = new Albelio.Core.Domain.CustomerWork.CustomerWork();
                var dateformat = "dd/MM/yyyy";
                // Dates in the posted JSON are parsed as day/month/year.
                var dateConverter = new IsoDateTimeConverter { DateTimeFormat = dateformat };

                var model = JsonConvert.DeserializeObject<CustomerWorkModel>(modelFormJson, dateConverter);
                var pictureid = model.Pictureid;

                // The stored picture is replaced only when files arrive; with no upload, the
                // posted Pictureid is kept as it is.
                if (Request.Files.Count > 0)
                {
                    // The old picture is deleted only when the model has no Url and points at a
                    // picture. With a Url set, the old picture stays, even though a new upload
                    // still replaces the id.
                    if (string.IsNullOrEmpty(model.Url) && model.Pictureid > 0)
                    {
                        var picturedelete = _pictureService.GetPictureById(model.Pictureid);
                        if (picturedelete != null) _pictureService.DeletePicture(picturedelete);
                        pictureid = 0;
                    }
                    // Each file is saved, but only the last id is kept: with two files stored as 7
                    // and 8, the record gets 8.
                    foreach (string file in Request.Files)
                    {
                        pictureid = PictureAddNew(Request.Files[file]);
                    }
                }
                    //update
                if (model.Id > 0)
                {
                    // If no record has this id, the property set below throws and the catch
                    // returns 0.
                    _customerWork = _customerWorkService.GetCustomerWorkById(model.Id);
                    // CreateDate is reset to the current UTC time on update as well as on insert.
                    _customerWork.CreateDate = DateTime.UtcNow;
                    _customerWork.Published = model.Published;
                    _customerWork.IsActive = model.IsActive;
                    _customerWork.PictureId = pictureid;
                    _customerWork.Title = model.Title;
                    _customerWork.LinkUrl = model.LinkUrl;
                    _customerWork.Number = model.DisplayNumber;
                    _customerWork.LanguageId = model.LanguageId;

                    _customerWorkService.UpdateCustomerWork(_customerWork);
                }
                else //add
                {
                    _customerWork.CreateDate = DateTime.UtcNow;
                    _customerWork.Published = model.Published;
                    _customerWork.IsActive = model.IsActive;
                    _customerWork.PictureId = pictureid;
                    _customerWork.Title = model.Title;
                    _customerWork.LinkUrl = model.LinkUrl;
                    _customerWork.Number = model.DisplayNumber;
                    _customerWork.LanguageId = model.LanguageId;

                    _customerWorkService.InsertCustomerWork(_customerWork);
                }
                // For an insert, this is the Id the entity carries after InsertCustomerWork
                // returns.
                return Json(_customerWork.Id);
            }
            catch (Exception)
            {
                return Json(0);
            }
        }

        /// <summary>
        /// Returns the record as a flat view model with its image URL, or 0 when the id is not
        /// above zero or matches nothing. The endpoint allows GET requests.
        /// </summary>
        public ActionResult EditCustomerWork(CustomerWorkModel model)
        {
            if (model.Id > 0)
            {
                var _customerWork = _customerWorkService.GetCustomerWorkById(model.Id);
                if (_customerWork != null)
                {
                    var picture = _pictureService.GetPictureById(_customerWork.PictureId);
                    var modelAdd = new CustomerWorkViewModel
                    {
                        Id = _customerWork.Id,
                        CreateDate = _customerWork.CreateDate,
                        IsActive = _customerWork.IsActive,
                        LanguageId = _customerWork.LanguageId,
                        Number = _customerWork.Number,
                        PictureId = _customerWork.PictureId,
                        Published = _customerWork.Published,
                        Title = _customerWork.Title,
                        LinkUrl = _customerWork.LinkUrl,
                        UrlImage = _pictureService.GetPictureUrl(picture, 1000)
                    };
                    return Json(modelAdd, JsonRequestBehavior.AllowGet);
                }

            }
            return Json(0, JsonRequestBehavior.AllowGet);
        }



        /// <summary>
        /// Delete 
        /// </summary>
        [HttpPost]
        public ActionResult DeleteCustomerWork(CustomerWorkModel model)
        {
            // Returns the deleted id, or 0 when the id is not positive or not found. The record's
            // picture is not deleted here.
            if (model.Id > 0)
            {
                var _customerWork = _customerWorkService.GetCustomerWorkById(model.Id);
                if (_customerWork != null)
                {
                    _customerWorkService.DeleteCustomerWork(_customerWork);
                    return Json(model.Id, JsonRequestBehavior.AllowGet);
                }
            }
            return Json(0, JsonRequestBehavior.AllowGet);
        }



        #region Utilities 
        /// <summary>
        /// Copies an uploaded file into memory, stores it through the picture service and returns
        /// the new picture id. It returns 0 for a null file or when InsertPicture gives back null.
        /// </summary>
        protected virtual int PictureAddNew(HttpPostedFileBase file)
        {
            Stream stream = null;
            var fileName = "";
            var contentType = "";
            if (file != null)
            {
                stream = file.InputStream;
                fileName = Path.GetFileName(file.FileName);
                contentType = file.ContentType;

                byte[] fileBytes;
                // The buffer is sized from stream.Length and filled by a single Read call.
                fileBytes = new byte[stream.Length];
                stream.Read(fileBytes, 0, fileBytes.Length);

                var fileExtension = Path.GetExtension(fileName);
                if (!String.IsNullOrEmpty(fileExtension))
                    fileExtension = fileExtension.ToLowerInvariant();
                // The extension is used only when the browser sent no content type. For example,
                // "Photo.JPG" with an empty type becomes ".jpg" and then "image/jpeg". An unknown
                // extension leaves the type empty.
                if (String.IsNullOrEmpty(contentType))
                {
                    switch (fileExtension)
                    {
                        case ".bmp":
                            contentType = "image/bmp";
                            break;
                        case ".gif":
                            contentType = "image/gif";
                            break;
                        case ".jpeg":
                        case ".jpg":
                        case ".jpe":
                        case ".jfif":
                        case ".pjpeg":
                        case ".pjp":
                            contentType = "image/jpeg";
                            break;
                        case ".png":
                            contentType = "image/png";
                            break;
                        case ".tiff":
                        case ".tif":
                            contentType = "image/tiff";
                            break;
                        default:
                            break;
                    }
                }

                // validateBinary is passed as true, so the service checks the bytes before storing
                // them.
                var picture = _pictureService.InsertPicture(fileBytes,
                        contentType, null, validateBinary: true);
                if (picture != null)
                    return picture.Id;
            }

            return 0;
        }
        #endregion
    }
}

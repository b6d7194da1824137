/*
 * Admin MVC controller that lists, loads, saves and deletes partner records, each linked to a
 * language and an optional stored picture. Index fills the language dropdown for the page. List
 * answers Kendo grid paging requests. SavePartner reads a JSON model and any uploaded files from
 * one form post, swaps or adds the picture through PictureAddNew, then inserts or updates the
 * partner. EditPartner and DeletePartner act on a single partner by Id. The JSON endpoints send 0
 * when nothing was found or saved.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Models.Partner;
using Albelio.Core;
using Albelio.Services.Partner;
using Albelio.Web.Framework.Kendoui;
using Albelio.Services.Media;
using Albelio.Services.Localization;
using Albelio.Services.Events;
using Albelio.Services.Security;
using Albelio.Core.Domain.Partner;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Localization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace Albelio.Admin.Controllers
{
    public class PartnerController : BaseAdminController
    {
        #region Fields
        /// <summary>
        /// Services come in through the constructor; a partner keeps only a PictureId, and the
        /// picture itself is read and written through _pictureService.
        /// </summary>
        private readonly IPartnerService _partnerService;
        private readonly ILanguageService _languageService;
        private readonly IEventPublisher _eventPublisher;
        private readonly IPictureService _pictureService;
        private readonly IPermissionService _permissionService;
        #endregion

        #region Constructors
        public PartnerController(IPartnerService partnerService, ILanguageService languageService,
            IEventPublisher eventPublisher, IPictureService pictureService, IPermissionService permissionService)
        {
            this._partnerService = partnerService;
            this._languageService = languageService;
            this._eventPublisher = eventPublisher;
            this._pictureService = pictureService;
            this._permissionService = permissionService;
        }
        #endregion
        public ActionResult Index()
        {
            var model = new PartnerModel();
            var lstLanguage = _languageService.GetAllLanguages(true).ToList();
            // The entry with an empty Value comes first, ahead of every language from the service.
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

        [HttpPost]
        public virtual ActionResult List(DataSourceRequest command, PartnerModel model)
        {
            var gridModel = new DataSourceResult();

            // The grid sends a 1-based page number, but the service takes a zero-based index, so
            // Page 3 with PageSize 10 is sent as index 2.
            var lstLanguages = _partnerService.GetAllPartner(model.KeyWork, model.LanguageId, command.Page - 1, command.PageSize);
            // Each row gets its picture looked up and a URL built at size 1000; Select is lazy, so
            // these calls run when Json serializes the data.
            gridModel.Data = lstLanguages.Select(x =>
            {
                var languageModel = x;
                var attribute = _pictureService.GetPictureById(x.PictureId);
                languageModel.LanguageName = x.Language.Name;
                languageModel.UrlImage = _pictureService.GetPictureUrl(attribute, 1000);
                // languageModel is the same entity as x. Language is cleared after its name is
                // copied, so the JSON carries LanguageName rather than the related language
                // object.
                languageModel.Language = null;
                return languageModel;
            });
            // TotalCount is the count across all pages, not just this one, which the grid needs
            // for its pager.
            gridModel.Total = lstLanguages.TotalCount;

            return Json(gridModel);
        }

        [HttpPost]

        public virtual ActionResult SavePartner()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            try
            {
                // The partner fields come as a JSON string in the "model" form field, because the
                // same post also carries the uploaded files.
                var jsonresource = Request.Form["model"];
                var partner = new Core.Domain.Partner.Partner();

                // Dates in that JSON are read day first, then month, then a four-digit year.
                var fieldFormat = "dd/MM/yyyy";
                var isoformat = new IsoDateTimeConverter { DateTimeFormat = fieldFormat };

                PartnerModel model = JsonConvert.DeserializeObject<PartnerModel>(jsonresource, isoformat);

                // The existing picture id is kept unless files are uploaded.
                var pictureId = model.Pictureid;

                if (Request.Files.Count > 0)
                {
                    // With an upload, an empty Url and an existing picture, the old picture is
                    // deleted and the id is reset to 0 before the new file is stored.
                    if (model != null && string.IsNullOrEmpty(model.Url) && model.Pictureid > 0)
                    {
                        Picture getimg = _pictureService.GetPictureById(model.Pictureid);
                        if (getimg != null)
                            _pictureService.DeletePicture(getimg);
                        pictureId = 0;
                    }


                    // Each file becomes a new picture, but only the id from the last file is kept;
                    // a failed insert leaves 0.
                    foreach (string filename in Request.Files)
                    {
                        pictureId = PictureAddNew(Request.Files[filename]);
                    }
                }

                // An Id above 0 means update an existing partner; anything else inserts a new one.
                if (model != null && model.Id > 0)
                {
                    // If no partner has this Id, the next line throws and the catch returns 0.
                    partner = _partnerService.GetPartnerById(model.Id);
                    // On update the create date is also overwritten with the current UTC time.
                    partner.CreateDate = DateTime.UtcNow;
                    partner.Published = model.Published;
                    partner.IsActive = model.IsActive;
                    partner.PictureId = pictureId;
                    partner.LinkUrl = model.LinkUrl;
                    partner.Title = model.Title;
                    partner.Number = model.DisplayNumber;
                    partner.LanguageId = model.LanguageId;
                    _partnerService.UpdatePartner(partner);
                }
                else
                {
                    partner.CreateDate = DateTime.UtcNow;
                    partner.Published = model.Published;
                    partner.IsActive = model.IsActive;
                    partner.PictureId = pictureId;
                    partner.LinkUrl = model.LinkUrl;
                    partner.Title = model.Title;
                    partner.Number = model.DisplayNumber;
                    partner.LanguageId = model.LanguageId;
                    _partnerService.InsertPartner(partner);
                }

                // For an insert this is the Id the entity holds after InsertPartner returns.
                return Json(partner.Id);
            }
            catch (Exception)
            {
                // Any failure, such as malformed JSON, a null model or a missing partner, returns
                // 0 instead of an error page.
                return Json(0);
            }
        }

        /// <summary>
        /// Sends the partner as a view model with its image URL, or 0 when the Id is missing, not
        /// above 0, or not found.
        /// </summary>
        public ActionResult EditPartner(PartnerModel model)
        {
            if (model != null && model.Id > 0)
            {
                var partner = _partnerService.GetPartnerById(model.Id);
                if (partner != null)
                {
                    Picture attribute = _pictureService.GetPictureById(partner.PictureId);
                    var returnModel = new PartnerViewModel()
                    {
                        Id = partner.Id,
                        CreateDate = partner.CreateDate,
                        IsActive = partner.IsActive,
                        LanguageId = partner.LanguageId,
                        Number = partner.Number,
                        PictureId = partner.PictureId,
                        Published = partner.Published,
                        Title = partner.Title,
                        LinkUrl = partner.LinkUrl,
                        UrlImage = _pictureService.GetPictureUrl(attribute, 1000)
                    };
                    // AllowGet is required because MVC refuses JSON responses to GET requests
                    // without it.
                    return Json(returnModel,JsonRequestBehavior.AllowGet);
                }
            }
            return Json(0,JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public ActionResult DeletePartner(PartnerModel model)
        {
            // Deleting uses the same ManageTopics permission check as saving.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            if (model != null && model.Id > 0)
            {
                var partner = _partnerService.GetPartnerById(model.Id);
                if (partner != null)
                {
                    _partnerService.DeletePartner(partner);
                    // The deleted Id is returned so the caller can confirm the row it removed; 0
                    // means nothing was deleted.
                    return Json(model.Id, JsonRequestBehavior.AllowGet);
                }
            }
            return Json(0, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Stores one uploaded file as a picture and returns its new id, or 0 when the file is null
        /// or the insert returns null.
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
                // The buffer is sized to the whole stream length and filled by a single Read call.
                var fileBinary = new byte[fileStream.Length];
                fileStream.Read(fileBinary, 0, fileBinary.Length);

                var fileExtension = System.IO.Path.GetExtension(fileName);
                if (!String.IsNullOrEmpty(fileExtension))
                    fileExtension = fileExtension.ToLowerInvariant();
                // The browser's content type wins when present; otherwise it is inferred from the
                // lowercase extension, so ".JPG" maps to JPEG and an unknown extension leaves it
                // empty.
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
                        default:
                            break;
                    }
                }
                // The raw bytes and content type are handed to the picture service, with null as
                // the third argument.
                var picture = _pictureService.InsertPicture(fileBinary, contentType, null);
                if (picture != null)
                    return picture.Id;
            }
            return 0;
        }


    }
}

/*
 * Serves the admin pages that list, create, edit and delete activity records, along with their
 * pictures and search-engine slugs. Index and the Create and Edit forms build a model with a
 * language dropdown. The grid posts to List, which pages through the activities service and
 * returns JSON rows that each carry the URL of the first picture. Create and Edit POST turn the
 * model into an entity, save it, save a slug for its language, then store uploaded files as
 * pictures linked by mapping rows, and Edit also removes the pictures listed in ImageDeletes.
 * DeleteActivities removes each mapping and picture before the activity itself.
 */
using Albelio.Admin.Extensions;
using Albelio.Admin.Models.Activities;
using Albelio.Core;
using Albelio.Core.Domain.Activities;
using Albelio.Services.Activities;
using Albelio.Services.Events;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Seo;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core.Domain.Media;
using System.Web;
using System.IO;
using System;

namespace Albelio.Admin.Controllers
{
    public class ActivitiesController : BaseAdminController
    {
        private readonly IActivitiesService _activitiesService;
        private readonly ILanguageService _languageService;
        private readonly IEventPublisher _eventPublisher;
        private readonly IPictureService _pictureService;
        private readonly ILocalizationService _localizationService;
        private readonly IUrlRecordService _urlRecordService;
        public ActivitiesController(
            IActivitiesService activitiesService,
            ILanguageService languageService,
            IEventPublisher eventPublisher,
            IPictureService pictureService,
            ILocalizationService localizationService,
            IUrlRecordService urlRecordService
            )
        {
            this._activitiesService = activitiesService;
            this._languageService = languageService;
            this._eventPublisher = eventPublisher;
            this._pictureService = pictureService;
            this._localizationService = localizationService;
            this._urlRecordService = urlRecordService;
        }
        // GET: Activities
        public ActionResult Index()
        {
            var model = new ActivitiesModel();
            // PrepareLanguagesModel makes the same call with true, so the filter and the edit form
            // offer the same languages.
            var languageList = this._languageService.GetAllLanguages(true);
            // The placeholder entry with an empty Value is added ahead of the languages;
            // PrepareLanguagesModel adds no such entry.
            model.AvailableLanguages.Add(new SelectListItem
            {
                Text = "--//--",
                Value = "",
            });
            foreach (var item in languageList)
            {
                model.AvailableLanguages.Add(new SelectListItem
                {
                    Text = item.Name,
                    Value = item.Id.ToString(),
                });
            }
            return View(model);
        }
        [HttpPost]
        public virtual ActionResult List(DataSourceRequest command, ActivitiesModel model)
        {
            // The grid's page number is one-based and the service takes a zero-based index, so
            // page 1 asks for index 0 and page 3 for index 2. KeyWork and LanguageId come from the
            // filter fields posted with the grid request.
            var activities = this._activitiesService.GetAllActivities(model.KeyWork, model.LanguageId, command.Page - 1, command.PageSize);
            var gridModel = new DataSourceResult
            {
                Data = activities.Select(x =>
                {
                    var viewModel = new ActivitiesViewModel
                    {
                        CreateDate = x.CreateDate,
                        Id = x.Id,
                        IsActive = x.IsActive,
                        LanguageId = x.LanguageId,
                        Full = x.Full,
                        Short = x.Short,
                        Title = x.Title,
                        MetaDescription = x.MetaDescription,
                        MetaKeywords = x.MetaKeywords,
                        MetaTitle = x.MetaTitle,
                        UpdateDate = x.UpdateDate,
                        LanguageName = x.Language.Name,
                        UrlImage = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.ActivitiesPicturesMapping != null && x.ActivitiesPicturesMapping.FirstOrDefault() != null ? x.ActivitiesPicturesMapping.FirstOrDefault().PictureId : 0), 1000, true, null, PictureType.Entity)
                    };
                    return viewModel;
                }),
                Total = activities.TotalCount
            };
            return Json(gridModel);
        }
        public ActionResult Create()
        {
            var activitiesModel = new ActivitiesModel();
            // The form gets the language list but no pictures, since a new activity has none yet,
            // and it starts out active unless the user clears the box.
            PrepareLanguagesModel(activitiesModel);
            activitiesModel.IsActive = true;
            return View(activitiesModel);
        }
        [HttpPost]
        [ParameterBasedOnFormName("save-continue", "continueEditing")]
        public virtual ActionResult Create(ActivitiesModel model, bool continueEditing)
        {
            if (ModelState.IsValid)
            {
                // Both timestamps are set to server local time here. Edit later keeps CreateDate
                // and only moves UpdateDate.
                model.UpdateDate = System.DateTime.Now;
                model.CreateDate = System.DateTime.Now;
                var activities = model.ToEntity();
                this._activitiesService.InsertActivities(activities);

                // The slug is built after InsertActivities, so it belongs to the stored entity.
                // ValidateSeName works from the requested SeName and the Title, and the slug is
                // saved under the activity's own LanguageId.
                var seName = activities.ValidateSeName(model.SeName, model.Title, true);
                _urlRecordService.SaveSlug(activities, seName, activities.LanguageId);

                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.Works.AddNew"));
                // Uploaded files are attached only when the post carried a file array and the
                // insert produced a positive Id, because each mapping row needs that Id.
                if (model.Files != null && activities.Id > 0)
                    ActivitiesPicturesMappingAdd(model.Files, activities.Id);

                if (continueEditing)
                {
                    //selected tab
                    SaveSelectedTabName();
                    return RedirectToAction("Edit", new { id = activities.Id });
                }
                return RedirectToAction("Index");
            }
            //If we got this far, something failed, redisplay form
            PrepareLanguagesModel(model);
            return View(model);
        }
        public ActionResult Edit(int? id = 0)
        {
            // id defaults to 0 when none is given. Any id with no stored record sends the user
            // back to Index instead of an error page.
            var activities = this._activitiesService.GetActivitiesById(id.Value);
            if (activities == null)
                return RedirectToAction("Index");
            var model = activities.ToModel();
            // The stored dates are copied onto the model explicitly after ToModel, so the form
            // shows them.
            model.UpdateDate = activities.UpdateDate;
            model.CreateDate = activities.CreateDate;
            PrepareLanguagesModel(model);
            // Adds the id and URL of each picture mapped to this activity to ImagesUrl.
            PrepareImageModel(model);
            return View(model);
        }
        [HttpPost]
        [ParameterBasedOnFormName("save-continue", "continueEditing")]
        public virtual ActionResult Edit(ActivitiesModel model, bool continueEditing)
        {
            // The record is reloaded before validation, so an unknown Id returns to Index even
            // when the posted form is invalid.
            var activities = this._activitiesService.GetActivitiesById(model.Id);
            if (activities == null)
                return RedirectToAction("Index");
            if (ModelState.IsValid)
            {
                // ToEntity copies the posted model onto the loaded entity. The creation date is
                // saved first and restored afterwards, so the stored value is kept whatever the
                // form posts, while UpdateDate is set to now.
                var createDate = activities.CreateDate;
                activities = model.ToEntity(activities);
                activities.UpdateDate = DateTime.Now;
                activities.CreateDate = createDate;
                this._activitiesService.UpdateActivities(activities);
                var seName = activities.ValidateSeName(model.SeName, model.Title, true);
                _urlRecordService.SaveSlug(activities, seName, activities.LanguageId);

                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.Works.Updated"));

                if (model.Files != null && activities.Id > 0) ActivitiesPicturesMappingAdd(model.Files, activities.Id);

                if (!String.IsNullOrWhiteSpace(model.ImageDeletes))
                {
                    // ImageDeletes is a comma-separated list of picture ids: "12,0,15" gives [12,
                    // 0, 15]. A blank or non-numeric entry makes int.Parse throw, and by then the
                    // activity, the slug and any new uploads have already been saved.
                    int[] ImageDeleteArray = model.ImageDeletes.Split(',').Select(x => int.Parse(x)).ToArray();
                    foreach (int item in ImageDeleteArray)
                    {
                        // Ids of 0 or below are skipped. For 12 and 15, the mapping row found by
                        // picture id is removed first and then the picture itself, each only if it
                        // still exists.
                        if (item > 0)
                        {
                            var pictureMapping = _activitiesService.GetActivitiesPictureMappingBuyPictureId(item);
                            var picture = _pictureService.GetPictureById(item);
                            if (pictureMapping != null) _activitiesService.DeleteActivitiesPictureMapping(pictureMapping);
                            if (picture != null) _pictureService.DeletePicture(picture);
                        }
                    }
                }
                if (continueEditing)
                {
                    //selected tab
                    SaveSelectedTabName();
                    return RedirectToAction("Edit", new { id = activities.Id });
                }
                return RedirectToAction("Index");
            }
            //If we got this far, something failed, redisplay form
            PrepareLanguagesModel(model);
            return View(model);
        }
        [HttpPost]
        public ActionResult DeleteActivities(ActivitiesModel model)
        {
            // Returns the deleted Id as JSON on success, and 0 when the Id is not positive or no
            // record matches, so the caller can tell the two cases apart.
            if (model.Id > 0)
            {
                var activities = this._activitiesService.GetActivitiesById(model.Id);
                if (activities != null)
                {
                    if (activities.ActivitiesPicturesMapping != null)
                    {
                        // ToList takes a copy of the mappings, so removing them through the
                        // service does not change the collection being enumerated.
                        foreach (var item in activities.ActivitiesPicturesMapping.ToList())
                        {
                            // Each mapping is looked up again by its PictureId and deleted before
                            // its picture. The activity itself is deleted only after the loop
                            // finishes.
                            var PicturesMapping = _activitiesService.GetActivitiesPictureMappingBuyPictureId(item.PictureId);
                            var picture = _pictureService.GetPictureById(item.PictureId);
                            if (PicturesMapping != null) _activitiesService.DeleteActivitiesPictureMapping(PicturesMapping);
                            if (picture != null) _pictureService.DeletePicture(picture);
                        }
                    }
                    this._activitiesService.DeleteActivities(activities);
                    return Json(model.Id, JsonRequestBehavior.AllowGet);
                }
            }
            return Json(0, JsonRequestBehavior.AllowGet);
        }

        [NonAction]
        protected virtual void PrepareLanguagesModel(ActivitiesModel model)
        {
            // Throws on null. Otherwise it only appends, so calling it twice on one model would
            // list every language twice.
            if (model == null)
                throw new ArgumentNullException("model");

            var languages = _languageService.GetAllLanguages(true);
            foreach (var language in languages)
            {
                model.AvailableLanguages.Add(new SelectListItem
                {
                    Text = language.Name,
                    Value = language.Id.ToString(),
                    Selected = model.Id > 0
                });
            }
        }
        /// <summary>
        /// Skips files that are null or whose picture insert returns no positive id. Each stored
        /// picture gets its own mapping row linking it to activitiesId.
        /// </summary>
        protected virtual void ActivitiesPicturesMappingAdd(HttpPostedFileBase[] files, int activitiesId)
        {
            foreach (var item in files)
            {
                if (item != null)
                {
                    int picId = PictureAddNew(item);
                    if (picId > 0)
                    {
                        var activitiesPicturesMapping = new Core.Domain.Activities.ActivitiesPicturesMapping
                        {
                            PictureId = picId,
                            ActivitiesId = activitiesId
                        };
                        _activitiesService.InsertActivitiesPictureMapping(activitiesPicturesMapping);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the new picture's id, or 0 when the file is null or InsertPicture returns null.
        /// </summary>
        protected virtual int PictureAddNew(HttpPostedFileBase file)
        {
            System.IO.Stream fileStream = null;
            string fileName = "";
            string contentType = "";
            if (file != null)
            {
                fileStream = file.InputStream;
                fileName = System.IO.Path.GetFileName(file.FileName);
                contentType = file.ContentType;

                // The whole upload stream is read into one buffer sized from its Length, relying
                // on a single Read call to fill it.
                var fileBinary = new byte[fileStream.Length];
                fileStream.Read(fileBinary, 0, fileBinary.Length);

                var fileExtension = System.IO.Path.GetExtension(fileName);
                if (!String.IsNullOrEmpty(fileExtension))
                    fileExtension = fileExtension.ToLowerInvariant();
                // The browser's content type is kept when present. Only when it is empty is one
                // chosen from the lowercased extension: "photo.JPG" becomes ".jpg" and maps to
                // ImageJpeg, while an unlisted extension leaves the content type empty.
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
                var picture = _pictureService.InsertPicture(fileBinary, contentType, null, null, null, true);
                if (picture != null)
                    return picture.Id;
            }
            return 0;
        }
        [NonAction]
        protected virtual void PrepareImageModel(ActivitiesModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            // Mappings are read by activity id. For each one the picture is fetched and its id and
            // URL are added to ImagesUrl, and a null list adds nothing.
            var listActivitiesPictureMapping = _activitiesService.GetListActivitiesPictureMappingBuyActivitiesId(model.Id);
            if (listActivitiesPictureMapping != null)
            {
                foreach (var item in listActivitiesPictureMapping)
                {
                    var picture = _pictureService.GetPictureById(item.PictureId);
                    model.ImagesUrl.Add(new PictureModel
                    {
                        PictureId = item.PictureId,
                        Url = _pictureService.GetPictureUrl(picture)
                    });
                }
            }
        }

    }
}

/*
 * Admin controller for works: records with title, client, full text, meta fields, display order, a
 * language and attached pictures. Index builds a language filter, List returns a paged JSON grid
 * from IWorksService, and the Create and Edit pairs show a form and then save the entity and its
 * search-engine slug. Uploaded files go through PictureAddNew, which stores each one with
 * IPictureService, and then WorksPicturesMappingAdd, which links the new picture ids to the work.
 * Deleting a work, or deleting listed pictures during Edit, removes both the mapping rows and the
 * picture records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Extensions;
using Albelio.Admin.Models.CustomerWork;
using Albelio.Admin.Models.Works;
using Albelio.Core;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Works;
using Albelio.Services.Customers;
using Albelio.Services.Events;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Seo;
using Albelio.Services.Works;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// Actions return views, redirects or JSON. The protected helpers at the end are shared by the
    /// Create and Edit actions.
    /// </summary>
    public class AchievementsController : BaseAdminController
    {
        #region Fields

        private readonly IWorksService _worksService;
        private readonly ILanguageService _languageService;
        private readonly IEventPublisher _eventPublisher;
        private readonly IPictureService _pictureService;
        private readonly ILocalizationService _localizationService;
        private readonly IUrlRecordService _urlRecordService;
        #endregion

        #region Constructors

        public AchievementsController(IWorksService worksService,
            ILanguageService languageService,
            IEventPublisher eventPublisher,
            IPictureService pictureService,
            ILocalizationService localizationService,
            IUrlRecordService urlRecordService)
        {
            this._worksService = worksService;
            this._languageService = languageService;
            this._eventPublisher = eventPublisher;
            this._pictureService = pictureService;
            this._localizationService = localizationService;
            this._urlRecordService = urlRecordService;
        }

        #endregion

        #region Works


        /// <summary>
        /// Fills the filter dropdown for the list page. A placeholder entry with an empty value
        /// comes first, then each language from GetAllLanguages(true), keyed by its Id as a string.
        /// </summary>
        public ActionResult Index()
        {
            var model = new CustomerWorkModel();
            var allLanguages = _languageService.GetAllLanguages(true);
            model.AvailableLanguages.Add(new SelectListItem
            {
                Text = "--//--",
                Value = ""
            });

            foreach (var language in allLanguages)
            {
                model.AvailableLanguages.Add(new SelectListItem
                {
                    Text = language.Name,
                    Value = language.Id.ToString()
                });
            }
            return View(model);
        }

        [HttpPost]
        public virtual ActionResult List(DataSourceRequest command, CustomerWorkModel model)
        {
            // The request's page number is reduced by one before the query, so page 1 asks
            // GetAllWorks for index 0. KeyWork and LanguageId from the posted filter narrow the
            // results.
            var works = _worksService.GetAllWorks(model.KeyWork, model.LanguageId, command.Page - 1,
                        command.PageSize);

            // Each work becomes one grid row. UrlImage takes the first mapping's PictureId, or 0
            // when there is no mapping, and requests that picture's URL at size 1000. Total
            // carries works.TotalCount rather than the row count of this page.
            var result = new DataSourceResult
            {
                Data = works.Select(x =>
                       new WorksViewModel
                       {
                           CreateDate = x.CreateDate,
                           Id = x.Id,
                           IsActive = x.IsActive,
                           LanguageId = x.LanguageId,
                           Client = x.Client,
                           Full = x.Full,
                           MetaDescription = x.MetaDescription,
                           MetaKeywords = x.MetaKeywords,
                           MetaTitle = x.MetaTitle,
                           Title = x.Title,
                           DisplayOrder = x.DisplayOrder,
                           UpdateDate = x.UpdateDate,
                           LanguageName = x.Language.Name,
                           UrlImage = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.WorksPicturesMapping != null && x.WorksPicturesMapping.FirstOrDefault() != null ? x.WorksPicturesMapping.FirstOrDefault().PictureId : 0), 1000)
                       }),
                Total = works.TotalCount,
            };

            return Json(result);

        }

        /// <summary>
        /// A new work starts out active and is given the language choices. No image list is built
        /// because it has no pictures yet.
        /// </summary>
        public ActionResult Create()
        {
            var model = new WorksModel();

            PrepareLanguagesModel(model);
            model.IsActive = true;

            return View(model);
        }

        /// <summary>
        /// continueEditing is bound through the ParameterBasedOnFormName attribute from the
        /// save-continue form name. It chooses between reopening Edit and returning to Index.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public virtual ActionResult Create(WorksModel model, bool continueEditing)
        {
            if (ModelState.IsValid)
            {
                // On creation both timestamps take the same local time.
                model.UpdateDate = DateTime.Now;
                model.CreateDate = DateTime.Now;

                // The entity is inserted before the slug and the picture links are saved, because
                // both use works.Id. Pictures are attached only when that Id is positive.
                var works = model.ToEntity();
                _worksService.InsertWorks(works);
                //search engine name
                var seName = works.ValidateSeName(model.SeName, model.Title, true);
                _urlRecordService.SaveSlug(works, seName, works.LanguageId);

                // The notification is shown before any pictures are attached, so it appears even
                // if no files were uploaded.
                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.Works.AddNew"));
                if (model.Files != null && works.Id > 0)
                    WorksPicturesMappingAdd(model.Files, works.Id);
                if (continueEditing)
                {
                    //selected tab
                    SaveSelectedTabName();

                    return RedirectToAction("Edit", new { id = works.Id });
                }

                return RedirectToAction("Index");

            }
            else
            {
                // AvailableLanguages is refilled so the form shown again with its validation
                // errors still offers the language choices.
                PrepareLanguagesModel(model);
                return View(model);
            }
        }

         /// <summary>
         /// Loads the work by id, and an unknown id redirects to Index. The view gets the stored
         /// timestamps, the language choices and, through PrepareImageModel, the URLs of the
         /// current pictures.
         /// </summary>
         public ActionResult Edit(int? id = 0)
        {
            var works = _worksService.GetWorkById(id.Value);
            if (works == null)
            {
                return RedirectToAction("Index");
            }

            var model = works.ToModel();
            model.UpdateDate = works.UpdateDate;
            model.CreateDate = works.CreateDate;
            PrepareLanguagesModel(model);
            PrepareImageModel(model);
            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public virtual ActionResult Edit(WorksModel model, bool continueEditing)
        {
            // The work is reloaded before validation, so a missing record redirects even when the
            // posted form is invalid.
            var works = _worksService.GetWorkById(model.Id);
            if (works == null)
            {
                return RedirectToAction("Index");
            }

            if (ModelState.IsValid)
            {
                // ToEntity copies the model onto the loaded entity, so CreateDate is captured
                // first and restored afterwards. This keeps the stored creation time whatever the
                // form posted, while UpdateDate is set to now.
                var CreateDate = works.CreateDate;
                works = model.ToEntity(works);
                works.UpdateDate = DateTime.Now;
                works.CreateDate = CreateDate;
                _worksService.UpdateWorks(works);
                //search engine name
                var seName = works.ValidateSeName(model.SeName, model.Title, true);
                _urlRecordService.SaveSlug(works, seName, works.LanguageId);

                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.Works.Updated"));
                // New uploads are linked before the requested deletions are processed.
                if (model.Files != null && works.Id > 0)
                    WorksPicturesMappingAdd(model.Files, works.Id);
                //delete image
                if (!string.IsNullOrWhiteSpace(model.ImageDeletes))
                {
                    // ImageDeletes is a comma-separated list of picture ids, for example
                    // "12,0,15". It deletes pictures 12 and 15, and the 0 is skipped by the check
                    // below.
                    foreach (var item in model.ImageDeletes.Split(',').Select(int.Parse).ToArray())
                    {
                        if (item > 0)
                        {
                            // The mapping is found by picture id, and the mapping and the picture
                            // are each deleted only if they were found.
                            var pictureMapping = _worksService.GetWorkPictureMappingBuyPictureId(item);
                            var picture = _pictureService.GetPictureById(item);
                            if (pictureMapping != null)
                                _worksService.DeleteWorkPictureMapping(pictureMapping);
                            if (picture != null)
                                _pictureService.DeletePicture(picture);
                        }

                    }
                }
                if (continueEditing)
                {
                    //selected tab
                    SaveSelectedTabName();

                    return RedirectToAction("Edit", new { id = works.Id });
                }

                return RedirectToAction("Index");

            }
            else
            {
                PrepareLanguagesModel(model);
                return View(model);
            }
        }


        /// <summary>
        /// Returns the deleted work's id as JSON, or 0 when the id is not positive or no work
        /// matches.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteWork(WorksModel model)
        {
            if (model.Id > 0)
            {
                var work = _worksService.GetWorkById(model.Id);
                if (work != null)
                {
                    if (work.WorksPicturesMapping != null)
                    {
                        // Iterates over a copy of the mappings, so the loop does not walk the same
                        // collection that the deletions change. For each mapping, the mapping row
                        // and the picture are removed before the work itself.
                        foreach (var item in work.WorksPicturesMapping.ToList())
                        {
                            var pictureMapping = _worksService.GetWorkPictureMappingBuyPictureId(item.PictureId);
                            var picture = _pictureService.GetPictureById(item.PictureId);
                            if (pictureMapping != null)
                                _worksService.DeleteWorkPictureMapping(pictureMapping);
                            if (picture != null)
                                _pictureService.DeletePicture(picture);
                        }
                    }
                    _worksService.DeleteWork(work);
                    return Json(model.Id);
                }
            }
            return Json(0);
        }

        #endregion

        #region Create/Edit/Delete

        /// <summary>
        /// Adds one entry per language to AvailableLanguages without clearing what is already
        /// there. Every entry is marked Selected when editing an existing work (Id &gt; 0), and
        /// none is marked for a new one.
        /// </summary>
        [NonAction]
        protected virtual void PrepareLanguagesModel(WorksModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            var allLanguages = _languageService.GetAllLanguages(true);
            foreach (var language in allLanguages)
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
        /// Null entries in files are skipped, as are uploads that PictureAddNew could not store (id
        /// 0). Each stored picture gets one mapping row pointing at workid.
        /// </summary>
        protected virtual void WorksPicturesMappingAdd(HttpPostedFileBase[] files, int workid)
        {
            foreach (var item in files)
            {
                if (item != null)
                {
                    int pictureId = PictureAddNew(item);
                    if (pictureId > 0)
                    {
                        var workPicturesMapping = new WorksPicturesMapping
                        {
                            PictureId = pictureId,
                            WorkId = workid,
                        };
                        _worksService.InsertWorkPictureMapping(workPicturesMapping);
                    }
                }
            }

        }

        /// <summary>
        /// Stores one upload as a picture and returns its Id. It returns 0 when file is null or
        /// InsertPicture returns null.
        /// </summary>
        protected virtual int PictureAddNew(HttpPostedFileBase file)
        {
            System.IO.Stream fileStream = null;
            var fileName = "";
            var contentType = "";
            if (file != null)
            {
                fileStream = file.InputStream;
                // Only the file name part of the posted FileName is kept, and its extension drives
                // the content-type fallback below.
                fileName = System.IO.Path.GetFileName(file.FileName);
                contentType = file.ContentType;

                // The whole stream is read into an array sized from the stream's Length.
                var fileBinary = new byte[fileStream.Length];
                fileStream.Read(fileBinary, 0, fileBinary.Length);

                var fileExtension = System.IO.Path.GetExtension(fileName);
                // The extension is lower-cased so the cases below match, for example "Photo.JPG"
                // gives ".jpg".
                if (!String.IsNullOrEmpty(fileExtension))
                    fileExtension = fileExtension.ToLowerInvariant();
                // The browser-supplied content type is used when present. Otherwise it is guessed
                // from the extension, so ".jpg" gives "image/jpeg".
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
                        // Unlisted extensions leave contentType empty, and the picture is inserted
                        // with it anyway.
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

        /// <summary>
        /// Builds the Edit page's picture list, pairing each mapped PictureId with its URL. The URL
        /// is requested without a size, unlike the grid's 1000.
        /// </summary>
        [NonAction]
        protected virtual void PrepareImageModel(WorksModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            var listWorkPictureMapping = _worksService.GetListWorkPictureMappingBuyWorkId(model.Id);

            if (listWorkPictureMapping != null)
            {
                foreach (var item in listWorkPictureMapping)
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
        #endregion
    }
}

/*
 * Drives the admin pages for projects under construction. List and GetAllProjectsUnderConstruction
 * feed a Kendo grid. Create and Edit are MVC form pages with several images each, and
 * DeleteProjectsUnderConstruction is an AJAX call that answers with JSON. Uploaded files pass
 * through PictureAddNew into the picture service, and each stored picture is linked to its project
 * by a separate mapping record, so images are added and removed through those mappings. Each save
 * also writes an SEO slug for the project's language. The two position dropdowns and the language
 * list are not posted back, so every path that renders a form refills them through the helper
 * methods. The POST actions check the ManageNews permission.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Admin.Extensions;
using Albelio.Admin.Models.ProjectsUnderConstructions;
using Albelio.Core.Domain.Media;
using Albelio.Services.Localization;
using Albelio.Services.ProjectsUnderConstructions;
using Albelio.Services.Security;
using Albelio.Services.Media;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Services.Seo;
using Albelio.Services.Logging;
using Albelio.Core.Domain.ProjectsUnderConstructions;

namespace Albelio.Admin.Controllers
{
    public class ProjectsOnGoingController : BaseAdminController
    {
        #region Fields
        /// <summary>
        /// Used only for the ManageNews check in the three POST actions.
        /// </summary>
        private readonly IPermissionService _permissionService;
        private readonly IProjectsUnderConstructionService _projectsUnderConstructionService;
        private readonly ILanguageService _languageService;
        private readonly IPictureService _pictureService;
        private readonly ILocalizationService _localizationService;
        private readonly ICustomerActivityService _customerActivityService;
        /// <summary>
        /// Stores the SEO slug of each project after every create or update.
        /// </summary>
        private readonly IUrlRecordService _urlRecordService;

        #endregion Fields

        #region Constructors

        public ProjectsOnGoingController(IPermissionService permissionService, IProjectsUnderConstructionService projectsUnderConstructionService,
            ILanguageService languageService, IPictureService pictureService, ILocalizationService localizationService,
            ICustomerActivityService customerActivityService, IUrlRecordService urlRecordService)
        {
            this._permissionService = permissionService;
            this._projectsUnderConstructionService = projectsUnderConstructionService;
            this._languageService = languageService;
            this._pictureService = pictureService;
            this._localizationService = localizationService;
            this._customerActivityService = customerActivityService;
            this._urlRecordService = urlRecordService;
        }
        #endregion Constructors

        #region Methods

        public ActionResult Index()
        {
            // Sends callers to the List page; Create also ends here after saving.
            return RedirectToAction("List");
        }

        #region List

        public virtual ActionResult List()
        {
            var model = new ProjectsUnderConstructionAdModel();
            var languages = _languageService.GetAllLanguages(true);
            
            // This empty option lets the grid filter be left without a language, unlike the create
            // and edit forms.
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

        [HttpPost]
        public virtual ActionResult GetAllProjectsUnderConstruction(DataSourceRequest command, ProjectsUnderConstructionAdModel model)
        {
            // Grid page 1 becomes service page index 0.
            var list = _projectsUnderConstructionService.GetAllProjectsUnderConstructions(model.KeyWork, model.LanguageId, pageIndex: command.Page - 1, pageSize: command.PageSize);
            // Each entity is copied field by field into a view model, so the entity's Language
            // object is not serialized, only its name.
            var gridModel = new DataSourceResult
            {
                Data = list.Select(x => new ProjectsUnderConstructionsViewModel()
                {
                    CreateDate = x.CreateDate,
                    Id = x.Id,
                    IsActive = x.IsActive,
                    LanguageId = x.LanguageId,
                    Full = x.Full,
                    Short = x.Short,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    Title = x.Title,
                    UpdateDate = x.UpdateDate,
                    DisplayOrder = x.DisplayOrder,
                    LanguageName = x.Language.Name,
                    PositionContent = x.PositionContent,
                    PositionPicture = x.PositionPicture,
                    UrlImage = _pictureService.GetPictureUrl(
                        _pictureService.GetPictureById(x.ProjectsUnderConstructionPicturesMapping != null && x.ProjectsUnderConstructionPicturesMapping.FirstOrDefault() != null ? x.ProjectsUnderConstructionPicturesMapping.FirstOrDefault().PictureId : 0), 1000)
                }),
                Total = list.TotalCount
            };
            return Json(gridModel);
        }
        #endregion

        #region Edit

        /// <summary>
        /// Loads a project into the edit form with its dates, positions, dropdowns and current
        /// images. An id that matches no record sends the user back to List.
        /// </summary>
        public virtual ActionResult Edit(int? id = 0)
        {
            var productsUnderConstruction = _projectsUnderConstructionService.GetProjectsUnderConstructionById(id.Value);
            if (productsUnderConstruction == null)
                return RedirectToAction("List");

            var model = productsUnderConstruction.ToModel();
            model.UpdateDate = productsUnderConstruction.UpdateDate;
            model.CreateDate = productsUnderConstruction.CreateDate;
            // The entity's position values are copied into the separate ...Id properties that the
            // form's dropdowns bind to.
            model.PositionContentId = productsUnderConstruction.PositionContent;
            model.PositionPictureId = productsUnderConstruction.PositionPicture;
            PrepareLanguagesModel(model);
            ProjectsUnderConstructionModel(model, productsUnderConstruction);
            PrepareImageModel(model);
            return View(model);

        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public virtual ActionResult Edit(ProjectsUnderConstructionAdModel model, bool continueEditing)
        {
            // Without ManageNews permission nothing is read or changed.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageNews))
                return AccessDeniedView();

            var projectsUnderConstruction = _projectsUnderConstructionService.GetProjectsUnderConstructionById(model.Id);
            if (projectsUnderConstruction == null)
                return RedirectToAction("List");

            if (ModelState.IsValid)
            {
                // ToEntity copies the model over the entity, so the original CreateDate is saved
                // first and put back afterwards. UpdateDate is then set to local time.
                var createDate = projectsUnderConstruction.CreateDate;
                projectsUnderConstruction = model.ToEntity(projectsUnderConstruction);
                projectsUnderConstruction.UpdateDate = DateTime.Now;
                projectsUnderConstruction.CreateDate = createDate;
                projectsUnderConstruction.PositionContent = model.PositionContentId;
                projectsUnderConstruction.PositionPicture = model.PositionPictureId;
                _projectsUnderConstructionService.UpdateProjectsUnderConstructions(projectsUnderConstruction);
                // ValidateSeName gets the posted SeName and the Title; the slug is saved under the
                // project's own language.
                var seName = projectsUnderConstruction.ValidateSeName(model.SeName, model.Title, true);
                _urlRecordService.SaveSlug(projectsUnderConstruction, seName, projectsUnderConstruction.LanguageId);
                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.News.NewsItems.Updated"));
                // New uploads are linked only after the project row has been updated and has an Id
                // above zero.
                if (model.Files != null && projectsUnderConstruction.Id > 0)
                    ProjectsUnderConstructionPicturesMappingAdd(model.Files, projectsUnderConstruction.Id);
                if (!string.IsNullOrWhiteSpace(model.ImageDeletes))
                {
                    // ImageDeletes holds picture ids separated by commas, for example "12,15",
                    // which removes the mappings and pictures for 12 and 15. An entry that is not
                    // a number makes Int32.Parse throw, and entries of 0 or below are skipped.
                    foreach (var itemid in model.ImageDeletes.Split(',').Select(Int32.Parse).ToArray())
                    {
                        if (itemid > 0)
                        {
                            var pictureMapping =
                                _projectsUnderConstructionService.GetProjectsUnderConstructionsPictureMappingBuyPictureId(
                                    itemid);
                            var picture = _pictureService.GetPictureById(itemid);
                            // The mapping is removed before the picture, so no mapping row is left
                            // pointing at a picture that no longer exists.
                            if (pictureMapping != null)
                                _projectsUnderConstructionService
                                    .DeleteProjectsUnderConstructionsPictureMapping(pictureMapping);
                            if (picture != null)
                                _pictureService.DeletePicture(picture);
                        }
                    }
                }
                // The save-continue button sets continueEditing: the user returns to this
                // project's edit page with the current tab remembered. Otherwise the action goes
                // to List.
                if (continueEditing)
                {
                    SaveSelectedTabName();
                    return RedirectToAction("Edit", new { id = projectsUnderConstruction.Id });
                }
                return RedirectToAction("List");
            }

            // Invalid input: the dropdown lists are refilled because they are not part of the
            // post, and the same view is shown again with the errors.
            PrepareLanguagesModel(model);
            ProjectsUnderConstructionModel(model, projectsUnderConstruction);
            return View(model);
        }

        /// <summary>
        /// Fills ImagesUrl with one entry per picture mapped to model.Id, using the picture
        /// service's default URL size. The edit view shows these and uses their ids for
        /// ImageDeletes.
        /// </summary>
        [NonAction]
        protected virtual void PrepareImageModel(ProjectsUnderConstructionAdModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            var pucMapping = _projectsUnderConstructionService.GetListPUCPictureMappingBuyPUCId(model.Id);

            if (pucMapping != null)
            {
                foreach (var item in pucMapping)
                {
                    var picture = _pictureService.GetPictureById(item.PictureId);
                    model.ImagesUrl.Add(new PictureModel()
                    {
                        PictureId = item.PictureId,
                        Url = _pictureService.GetPictureUrl(picture)
                    });
                }
            }
        }

        [NonAction]
        protected virtual void PrepareLanguagesModel(ProjectsUnderConstructionAdModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            // No empty option is added here, so the create and edit forms offer only real
            // languages.
            var languages = _languageService.GetAllLanguages(true);

            foreach (var language in languages)
            {
                model.AvailableLanguages.Add(new SelectListItem
                {
                    Text = language.Name,
                    Value = language.Id.ToString(),
                });
            }
        }
        #endregion Edit

        #region Create

        /// <summary>
        /// Opens an empty create form with its dropdowns filled and IsActive set to true.
        /// </summary>
        public virtual ActionResult Create()
        {
            var model = new ProjectsUnderConstructionAdModel();
            PrepareLanguagesModel(model);
            ProjectsUnderConstructionModel(model, null);
            //active
            model.IsActive = true;
            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public virtual ActionResult Create(ProjectsUnderConstructionAdModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageNews))
                return AccessDeniedView();

            if (ModelState.IsValid)
            {
                // Both dates are set on the model before ToEntity, so they are copied into the new
                // entity.
                model.UpdateDate = DateTime.Now;
                model.CreateDate = DateTime.Now;
                var projectsUnderConstruction = model.ToEntity();
                projectsUnderConstruction.PositionContent = model.PositionContentId;
                projectsUnderConstruction.PositionPicture = model.PositionPictureId;
                // The entity is inserted first because the slug and the picture mappings below
                // need its Id.
                _projectsUnderConstructionService.InsertProjectsUnderConstructions(projectsUnderConstruction);
                var seName = projectsUnderConstruction.ValidateSeName(model.SeName, model.Title, true);
                _urlRecordService.SaveSlug(projectsUnderConstruction, seName, projectsUnderConstruction.LanguageId);
                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.Works.AddNew"));

                if (model.Files != null && projectsUnderConstruction.Id > 0)
                    ProjectsUnderConstructionPicturesMappingAdd(model.Files, projectsUnderConstruction.Id);
                if (continueEditing)
                {
                    SaveSelectedTabName();
                    return RedirectToAction("Edit", new { id = projectsUnderConstruction.Id });
                }
                // Index redirects to List, so a plain save also ends on the list page.
                return RedirectToAction("Index");
            }
            // Invalid input: the dropdowns are rebuilt with nothing selected and the form is shown
            // again.
            PrepareLanguagesModel(model);
            ProjectsUnderConstructionModel(model, null);
            return View(model);
        }

        #endregion Create

        #region Delete
        /// <summary>
        /// Deletes a project with every picture it maps to, then the project itself. The answer is
        /// its id, or 0 when the id is not positive or matches nothing.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteProjectsUnderConstruction(ProjectsUnderConstructionAdModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageNews))
                return AccessDeniedView();

            if (model.Id > 0)
            {
                var projectsUnderConstruction = _projectsUnderConstructionService.GetProjectsUnderConstructionById(model.Id);
                if (projectsUnderConstruction != null)
                {
                    if (projectsUnderConstruction.ProjectsUnderConstructionPicturesMapping != null)
                    {
                        // ToList iterates over a copy, so deleting mappings cannot change the
                        // collection being walked.
                        foreach (var item in projectsUnderConstruction.ProjectsUnderConstructionPicturesMapping.ToList())
                        {
                            // The mapping is looked up again by picture id and removed before its
                            // picture, as in Edit.
                            var pictureMapping =
                                _projectsUnderConstructionService.GetProjectsUnderConstructionsPictureMappingBuyPictureId(
                                    item.PictureId);
                            var picture = _pictureService.GetPictureById(item.PictureId);
                            if (pictureMapping != null)
                                _projectsUnderConstructionService
                                    .DeleteProjectsUnderConstructionsPictureMapping(pictureMapping);
                            if (picture != null)
                                _pictureService.DeletePicture(picture);
                        }
                    }
                    // The project row goes last, after all of its mappings are gone.
                    _projectsUnderConstructionService.DeleteProjectsUnderConstructions(projectsUnderConstruction);
                    return Json(model.Id, JsonRequestBehavior.AllowGet);
                }
                return Json(0, JsonRequestBehavior.AllowGet);
            }
            return Json(0, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Fills the picture and content position dropdowns, each headed by an empty option. A null
        /// product, as in Create, marks no option as selected. For an existing product, the option
        /// whose Id equals the stored position is selected.
        /// </summary>
        [NonAction]
        protected virtual void ProjectsUnderConstructionModel(ProjectsUnderConstructionAdModel model, ProjectsUnderConstruction product)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            model.ListPositionPicture.Add(new SelectListItem { Text = "-- // --", Value = "" });
            var listPositionPicture = _projectsUnderConstructionService.GetPositionPictures();
            foreach (var conf in listPositionPicture)
            {
                model.ListPositionPicture.Add(new SelectListItem()
                {
                    Text = @conf.Name,
                    Value = @conf.Id.ToString(),
                    Selected = product != null && product.PositionPicture == conf.Id
                });
            }
            model.ListPositionContent.Add(new SelectListItem { Text = "-- // --", Value = "" });
            var listPositionContent = _projectsUnderConstructionService.GetPositionContents();
            foreach (var conf in listPositionContent)
            {
                model.ListPositionContent.Add(new SelectListItem()
                {
                    Text = @conf.Name,
                    Value = @conf.Id.ToString(),
                    Selected = product != null && product.PositionContent == conf.Id
                });
            }
        }

        /// <summary>
        /// Stores each non-null upload and links it to the project whose id is activitiesId. A file
        /// that PictureAddNew reports as 0 gets no mapping.
        /// </summary>
        protected virtual void ProjectsUnderConstructionPicturesMappingAdd(HttpPostedFileBase[] files, int activitiesId)
        {
            foreach (HttpPostedFileBase fileItem in files)
            {
                if (fileItem != null)
                {
                    var pictureid = PictureAddNew(fileItem);
                    if (pictureid > 0)
                    {
                        var mapping = new ProjectsUnderConstructionPicturesMapping()
                        {
                            PictureId = pictureid,
                            ProjectsUnderConstructionId = activitiesId
                        };
                        _projectsUnderConstructionService.InsertProjectsUnderConstructionsPictureMapping(mapping);

                    }
                }
            }
        }

        /// <summary>
        /// Stores one upload through the picture service and returns its id, or 0 for a null file
        /// or a failed insert. The file is read whole into a buffer of stream.Length bytes.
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
                fileBytes = new byte[stream.Length];
                stream.Read(fileBytes, 0, fileBytes.Length);

                var fileExtension = Path.GetExtension(fileName);
                if (!String.IsNullOrEmpty(fileExtension))
                    fileExtension = fileExtension.ToLowerInvariant();
                // The extension decides the content type only when the upload has none. For
                // example, ".TIF" is lowercased to ".tif" and becomes "image/tiff". An extension
                // outside the list leaves the type empty.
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

                // validateBinary is true, so the picture service checks the bytes; a null result
                // is returned as 0.
                var picture = _pictureService.InsertPicture(fileBytes,
                        contentType, null, validateBinary: true);
                if (picture != null)
                    return picture.Id;
            }

            return 0;
        }
        #endregion

        #endregion
    }
}

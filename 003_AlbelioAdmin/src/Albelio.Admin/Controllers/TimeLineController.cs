/*
 * Admin screens for timeline histories and the dated items inside them. Histories use grid, create
 * and edit pages: ToModel and ToEntity map between the entity and the form model, and the language
 * drop-down is rebuilt whenever a form is shown. Items are handled through AJAX calls:
 * AddUpdateTimeLineItem inserts or updates one item with an optional uploaded picture stored
 * through the picture service, and GetListTimeLineItem returns the refreshed item list. Deleting a
 * history first removes its items and their pictures.
 */
using Albelio.Admin.Extensions;
using Albelio.Admin.Models.Timeline;
using Albelio.Core.Domain.Timeline;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Timeline;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
namespace Albelio.Admin.Controllers
{
    public class TimeLineController : BaseAdminController
    {
        #region Fields

        /// <summary>
        /// Services come from the constructor; the controller keeps no other state between
        /// requests.
        /// </summary>
        private readonly ILanguageService _languageService;
        private readonly ITimelineHistoryService _timelineService;
        private readonly IPictureService _pictureService;
        private readonly ILocalizationService _localizationService;
        #endregion

        #region Constructors

        public TimeLineController(ILanguageService languageService, ITimelineHistoryService timelineService,
            IPictureService pictureService, ILocalizationService localizationService)
        {
            this._languageService = languageService;
            this._timelineService = timelineService;
            this._pictureService = pictureService;
            this._localizationService = localizationService;
        }

        #endregion
        #region Methods
        // GET: TimeLine
        public ActionResult Index()
        {
            var model = new TimelineModel();
            // The drop-down starts with an empty-valued "--//--" entry so the filter can be left
            // unset, followed by one entry per language.
            var languages = _languageService.GetAllLanguages(true);
            //languages
            model.AvailableLanguages.Add(new SelectListItem { Text = "--//--", Value = "" });
            foreach (var language in languages)
            {
                model.AvailableLanguages.Add(new SelectListItem { Text = language.Name, Value = language.Id.ToString() });
            }
            return View(model);
        }
        [HttpPost]
        public virtual ActionResult List(DataSourceRequest command, TimelineModel model)
        {
            // The grid's page numbers start at 1 while the service takes a zero-based index, so
            // page 1 becomes pageIndex 0; KeyWork and LanguageId from the posted filter narrow the
            // results.
            var timelines = _timelineService.GetAllTimelineHistory(model.KeyWork, model.LanguageId, pageIndex: command.Page - 1, pageSize: command.PageSize);
            // Total is the paged list's TotalCount, not the number of rows on this page, so the
            // grid can size its pager.
            var gridModel = new DataSourceResult
            {
                Data = timelines.Select(x =>
                {
                    // LanguageName reads the entity's Language navigation, so each listed history
                    // must have its language available.
                    var timelineModel = new TimelineModel
                    {
                        CreateDate = x.CreateDate,
                        Id = x.Id,
                        Published = x.Published,
                        LanguageId = x.LanguageId,
                        Short = x.Short,
                        Title = x.Title,
                        UpdateDate = x.UpdateDate,
                        LanguageName = x.Language.Name
                        //fill in model values from the entity
                    };
                    return timelineModel;
                }),
                Total = timelines.TotalCount
            };
            return Json(gridModel);
        }
        public ActionResult Create()
        {
            var model = new TimelineModel();
            PrepareLanguagesModel(model);
            // New histories start as published.
            model.Published = true;
            return View(model);
        }
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public virtual ActionResult Create(TimelineModel model, bool continueEditing)
        {
            if (ModelState.IsValid)
            {
                // Both dates get the same server-local time on insert, overriding any posted
                // values.
                model.UpdateDate = DateTime.Now;
                model.CreateDate = DateTime.Now;
                var post = model.ToEntity();
                _timelineService.Insert(post);

                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.Works.AddNew"));
                // continueEditing is bound by ParameterBasedOnFormName from the save-continue form
                // button; when set, the editor reopens on post.Id read after Insert.
                if (continueEditing)
                {
                    //selected tab
                    SaveSelectedTabName();

                    return RedirectToAction("Edit", new { id = post.Id });
                }
                return RedirectToAction("Index");
            }
            // Language options are not posted back, so the list is rebuilt before the invalid form
            // is shown again.
            PrepareLanguagesModel(model);
            //if we got this far, something failed, redisplay form
            return View(model);
        }
        public ActionResult Edit(int? id = 0)
        {
            // A missing record sends the user back to the list instead of raising an error.
            var timelineHistory = _timelineService.GetTimelineHistoryById(id.Value);
            if (timelineHistory == null)
                return RedirectToAction("Index");
            var model = timelineHistory.ToModel();
            // The dates are copied from the entity explicitly after ToModel.
            model.UpdateDate = timelineHistory.UpdateDate;
            model.CreateDate = timelineHistory.CreateDate;
            PrepareLanguagesModel(model);
            return View(model);
        }
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public virtual ActionResult Edit(TimelineModel model, bool continueEditing)
        {
            var timelineHistory = _timelineService.GetTimelineHistoryById(model.Id);
            if (timelineHistory == null)
                return RedirectToAction("Index");
            if (ModelState.IsValid)
            {
                // The stored creation date is saved before ToEntity copies the posted values onto
                // the entity and is put back afterwards, so an edit only moves UpdateDate.
                var createDate = timelineHistory.CreateDate;
                timelineHistory = model.ToEntity(timelineHistory);
                timelineHistory.UpdateDate = DateTime.Now;
                timelineHistory.CreateDate = createDate;
                _timelineService.Update(timelineHistory);
                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.Timeline.Updated"));
                if (continueEditing)
                {
                    SaveSelectedTabName();
                    return RedirectToAction("Edit", new { id = timelineHistory.Id });
                }
                return RedirectToAction("Index");
            }
            //if we got this far, something failed, redisplay form
            PrepareLanguagesModel(model);
            return View(model);
        }
        /// <summary>
        /// Method xóa TimelineHistory và tất cả item con
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult DeleteTimeLineHistory(TimelineModel model)
        {
            // Returns the deleted id as JSON, or 0 when the id is not positive or no history
            // matches.
            if (model.Id > 0)
            {
                TimelineHistory timelineHistories = _timelineService.GetTimelineHistoryById(model.Id);
                if (timelineHistories != null)
                {
                    if (timelineHistories.TimelineItems != null)
                    {
                        // ToList takes a snapshot, so the loop does not run over the navigation
                        // collection while items are deleted from it.
                        foreach (var timelineItem in timelineHistories.TimelineItems.ToList())
                        {
                            // Each item is reloaded by id and its picture looked up by PictureId;
                            // each is deleted only if found.
                            var item = _timelineService.GetTimelineItemById(timelineItem.Id);
                            var picture = _pictureService.GetPictureById(timelineItem.PictureId);
                            if (item != null)
                                _timelineService.DeleteTimeLineItem(item);
                            if (picture != null)
                                _pictureService.DeletePicture(picture);
                        }
                    }
                    // The history itself is deleted only after its children.
                    _timelineService.Delete(timelineHistories);
                    return Json(model.Id, JsonRequestBehavior.AllowGet);
                }
            }
            return Json(0, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Method xoá TimeLineItem
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult DeleteTimeLineItem(int id)
        {
            // Returns 0 when no item matches, otherwise the deleted id; unlike the history delete,
            // this leaves the item's picture in place.
            var model = _timelineService.GetTimelineItemById(id);
            if (model == null)
                return Json(0);
            _timelineService.DeleteTimeLineItem(model);
            return Json(model.Id);
        }
        /// <summary>
        /// Method Thêm mới hoặc update TimelineItem
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult AddUpdateTimeLineItem()
        {
            #region mặc định trả về kiển int
            int pictureId = 0;
            #endregion
            // The item arrives as a JSON string in the "model" form field next to any uploaded
            // files, so it is deserialized by hand rather than bound.
            string jsonValues = Request.Form["model"];
            var newModel = JsonConvert.DeserializeObject<TimelineItem>(jsonValues);
            // This lookup decides between update and insert: a posted Id with no stored item, such
            // as 0, leads to an insert.
            var timelineItem = _timelineService.GetTimelineItemById(newModel.Id);
            newModel.UpdateDate = DateTime.Now;
            //xoá bản ghi ảnh cũ nếu có ảnh mới
            if (Request.Files.Count > 0)
            {
                // When files are posted, the picture id the client sent is deleted first. Every
                // file is then stored as a new picture and PictureId is overwritten each time, so
                // with two files the item ends up with the second file's id.
                if (newModel.PictureId > 0)
                    DeletePicture(newModel.PictureId);
                foreach (string fileName in Request.Files)
                {
                    pictureId = PictureAddNew(Request.Files[fileName]);
                    newModel.PictureId = pictureId;
                }
            }
            if (timelineItem != null)
            {
                // A PictureId below 1 here means nothing was kept or uploaded, so the stored
                // item's current picture is deleted.
                if (newModel.PictureId < 1)
                    DeletePicture(timelineItem.PictureId);
                // Only these fields are copied onto the stored entity; all others keep their
                // stored values.
                timelineItem.UpdateDate = newModel.UpdateDate;
                timelineItem.PictureId = newModel.PictureId;
                timelineItem.Year = newModel.Year;
                timelineItem.Description = newModel.Description;
                timelineItem.OrderBy = newModel.OrderBy;
                timelineItem.IsActive = newModel.IsActive;
                _timelineService.UpdateTimeLineItem(timelineItem);
            }
            else
            {
                // CreateDate is set only on the insert path; updates keep the stored value.
                newModel.CreateDate = DateTime.Now;
                _timelineService.InsertTimeLineItem(newModel);
            }
            // Returns the Id held by the deserialized object.
            return Json(newModel.Id);
        }
        /// <summary>
        /// Method hiển thị danh sách Item theo Timeline.id
        /// </summary>
        /// <param name="id">Id của Timeline</param>
        /// <returns></returns>
        [ChildActionOnly]
        public ActionResult ListTimeLineItem(int id)
        {
            // Child-action form that renders the list inside the edit page; GetListTimeLineItem
            // returns the same partial for AJAX refreshes.
            var model = GetListTimeLine(id);
            return PartialView("_ListTimeLineItem", model);
        }
        [HttpPost]
        public PartialViewResult GetListTimeLineItem(int id)
        {
            var model = GetListTimeLine(id);
            return PartialView("_ListTimeLineItem", model);
        }
        [HttpPost]
        public ActionResult GetTimeLineItemById(int id)
        {
            var model = _timelineService.GetTimelineItemById(id);
            if (model != null)
            {
                // UrlPicture comes from looking up the picture by PictureId, with
                // PictureType.Entity passed as the default picture type.
                var result = new TimeLineItemModel
                {
                    CreateDate = model.CreateDate,
                    Description = model.Description,
                    Id = model.Id,
                    IsActive = model.IsActive,
                    OrderBy = model.OrderBy,
                    PictureId = model.PictureId,
                    TimelineHistoryId = model.TimelineHistoryId,
                    UpdateDate = model.UpdateDate,
                    Year = model.Year,
                    UrlPicture = _pictureService.GetPictureUrl(_pictureService.GetPictureById(model.PictureId), defaultPictureType: Core.Domain.Media.PictureType.Entity)
                };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            // Not found yields a JSON null, so the caller has to check for it.
            return Json(null, JsonRequestBehavior.AllowGet);
        }
        protected virtual IEnumerable<TimeLineItemModel> GetListTimeLine(int id)
        {
            var timelineItems = _timelineService.GetAllTimelineItem(null, id);
            if (timelineItems != null)
            {
                // Select is deferred, so the two picture-service calls per item run only when the
                // view enumerates the result, not here.
                var model = timelineItems.Select(x =>
                {
                    var timelineModel = new TimeLineItemModel
                    {
                        CreateDate = x.CreateDate,
                        Id = x.Id,
                        IsActive = x.IsActive,
                        Description = x.Description,
                        TimelineHistoryId = id,
                        Year = x.Year,
                        UpdateDate = x.UpdateDate,
                        PictureId = x.PictureId,
                        OrderBy = x.OrderBy,
                        UrlPicture = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.PictureId), defaultPictureType: Core.Domain.Media.PictureType.Entity)
                    };
                    return timelineModel;
                });
                return model;
            }
            // A null result from the service becomes an empty list, so the view never gets null.
            return new List<TimeLineItemModel>();

        }
        private void DeletePicture(int pictureId)
        {
            // Ids with no stored picture, such as 0, are ignored.
            var item = _pictureService.GetPictureById(pictureId);
            if (item != null)
                _pictureService.DeletePicture(item);
        }
        [NonAction]
        protected virtual void PrepareLanguagesModel(TimelineModel model)
        {
            // The model must not be null, because language options are added to its list.
            if (model == null)
                throw new ArgumentNullException("model");
            var availableLanguages = _languageService.GetAllLanguages(true);
            foreach (var language in availableLanguages)
            {
                model.AvailableLanguages.Add(new SelectListItem
                {
                    Text = language.Name,
                    Value = language.Id.ToString(),
                    Selected = model.LanguageId == language.Id
                });
            }
        }
        protected virtual int PictureAddNew(HttpPostedFileBase file)
        {
            Stream fileStream = null;
            string filename = "";
            string contentType = "";
            if (file != null)
            {
                //a file is uploaded
                fileStream = file.InputStream;
                filename = Path.GetFileName(file.FileName);
                contentType = file.ContentType;

                // The whole upload is read into a buffer of the stream's length with a single Read
                // call.
                var fileBinary = new byte[fileStream.Length];
                fileStream.Read(fileBinary, 0, fileBinary.Length);

                // The extension is lower-cased, so "Photo.JPG" matches ".jpg" and maps to
                // image/jpeg.
                var fileExtension = Path.GetExtension(filename);
                if (!String.IsNullOrEmpty(fileExtension))
                    fileExtension = fileExtension.ToLowerInvariant();

                // The content type sent with the upload takes priority; the table below is used
                // only when it is empty, and an unlisted extension leaves it empty.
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
                    }
                }
                // Returns the new picture's id, or 0 when no file was given or InsertPicture
                // returned null.
                var picture = _pictureService.InsertPicture(fileBinary, contentType, null);
                if (picture != null)
                    return picture.Id;
            }
            return 0;
        }
        #endregion

    }
}

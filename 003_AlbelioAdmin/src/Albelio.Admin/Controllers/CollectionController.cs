/*
 * Serves the admin pages and JSON grid endpoints for collections and for the items inside them.
 * Collections use a page flow: a GET action renders a form, then an anti-forgery-protected POST
 * maps the posted model onto a new Collection entity, hands it to the collection service and
 * redirects to Index. Items are handled through AJAX endpoints that return JSON. Each item write
 * or delete also goes to the picture service, so the linked picture's SEO filename, or the picture
 * itself, follows the item. GetSeoName turns free text into the item system names and picture
 * filenames.
 */
using Albelio.Admin.Models.Fenmetor.Collection;
using Albelio.Core.Domain.Media;
using Albelio.Services.Fenmetor.Collection;
using Albelio.Services.Media;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Framework.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    public class CollectionController : BaseAdminController
    {
        /// <summary>
        /// Supplied through the constructor. The permission service is checked first in every
        /// action except Index, and a failed check returns the access-denied view before any data
        /// is read.
        /// </summary>
        private readonly IPermissionService _permissionService;
        private ICollectionService _collectionService;
        private IPictureService _pictureService;

        #region Constructor

        public CollectionController(IPermissionService permissionService,
                                ICollectionService collectionService,
                                IPictureService pictureService
                                )
        {
            this._permissionService = permissionService;
            this._collectionService = collectionService;
            this._pictureService = pictureService;
        }

        #endregion Constructor

        #region Utilities

        /// <summary>
        /// Sets the SEO filename of the collection's picture from the collection name. A null
        /// PictureId becomes 0, and the rename happens only if GetPictureById returns a picture for
        /// that id.
        /// </summary>
        [NonAction]
        protected virtual void UpdatePictureSeoNames(Collection collection)
        {
            var picId = 0;
            if (collection.PictureId.HasValue)
                picId = collection.PictureId.Value;
            var picture = _pictureService.GetPictureById(picId);
            if (picture != null)
                _pictureService.SetSeoFilename(picture.Id,
                                                     _pictureService.GetPictureSeName(collection.Name));
        }

        #endregion Utilities

        #region Index, List

        //Index
        public ActionResult Index() => View();

        /// <summary>
        /// Returns the collections from GetCollections(0) as a grid data source, with Total set to
        /// the count of that same list.
        /// </summary>
        [HttpPost]
        public ActionResult List(DataSourceRequest command, CollectionModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            var collections = _collectionService.GetCollections(0);
            foreach (var item in collections)
            {
                // Body is blanked on each returned entity before serialization, so the grid JSON
                // does not carry body text.
                item.Body = "";
            }
            var gridModel = new DataSourceResult
            {
                Data = collections,
                Total = collections.Count
            };
            return Json(gridModel);
        }

        #endregion Index, List

        #region Create

        /// <summary>
        /// Renders an empty form with DisplayOrder 100 and Published set to true as the starting
        /// values.
        /// </summary>
        public ActionResult Create()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();
            var model = new CollectionModel();

            //default values
            model.DisplayOrder = 100;
            model.Published = true;

            return View(model);
        }

        [ValidateAntiForgeryToken]
        [HttpPost]
        [ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult Create(CollectionModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            if (ModelState.IsValid)
            {
                // TryUpdateModel binds the request values onto the model again. The entity is
                // built only when both this binding and the earlier ModelState check succeed;
                // otherwise the form is shown again with the posted model.
                if (TryUpdateModel(model))
                {
                    // Title and SystemName fall back to Name when blank. For example, Name
                    // "Spring" with an empty Title and SystemName stores "Spring" in all three.
                    // SystemName is stored as typed and is not passed through GetSeoName.
                    Collection collection = new Collection
                    {
                        Name = model.Name,
                        Title = !string.IsNullOrWhiteSpace(model.Title) ? model.Title : model.Name,
                        Description = model.Description,
                        Body = model.Body,
                        SystemName = !string.IsNullOrWhiteSpace(model.SystemName) ? model.SystemName : model.Name,
                        DisplayOrder = model.DisplayOrder,
                        MetaTitle = model.MetaTitle,
                        MetaDescription = model.MetaDescription,
                        MetaKeywords = model.MetaKeywords,
                        Published = model.Published,
                        PictureId = model.PictureId
                    };

                    _collectionService.InsertCollection(collection);

                    SuccessNotification("Saved! A new record has been added", true);
                    return RedirectToAction("Index");
                }
            }

            //If we got this far, something failed, redisplay form
            return View(model);
        }

        #endregion Create

        #region Edit

        /// <summary>
        /// Builds the edit form model from a stored collection. A null PictureId becomes 0.
        /// Published.Value requires the stored flag to be set, because a null value makes the Value
        /// getter throw InvalidOperationException.
        /// </summary>
        private CollectionModel MapToModel(Collection collection)
        {
            CollectionModel model = new CollectionModel
            {
                Id = collection.Id,
                MetaTitle = collection.MetaTitle,
                MetaDescription = collection.MetaDescription,
                MetaKeywords = collection.MetaKeywords,
                Name = collection.Name,
                Title = collection.Title,
                Description = collection.Description,
                Body = collection.Body,
                DisplayOrder = collection.DisplayOrder,
                PictureId = collection.PictureId ?? 0,
                Published = collection.Published.Value
                ,SystemName = collection.SystemName
            };
            return model;
        }

        //Edit
        public ActionResult Edit(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // An unknown id redirects to the list instead of rendering an empty form.
            var collection = _collectionService.GetById(id);

            //No collection found with the specified id
            if (collection == null)
                return RedirectToAction("Index");

            CollectionModel model = MapToModel(collection);

            return View(model);
        }

        [ValidateAntiForgeryToken]
        [HttpPost]
        [ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult Edit(CollectionModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            if (ModelState.IsValid)
            {
                // The entity is rebuilt from the posted model alone rather than loaded first, so
                // every listed field takes the form's value. Unlike Create, a blank Title or
                // SystemName is sent as posted and does not fall back to Name.
                Collection collection = new Collection
                {
                    Id = model.Id,
                    Body = model.Body,
                    Title = model.Title,
                    SystemName = model.SystemName,
                    Published = model.Published,
                    PictureId = model.PictureId,
                    Description = model.Description,
                    DisplayOrder = model.DisplayOrder,
                    Name = model.Name,
                    MetaDescription = model.MetaDescription,
                    MetaKeywords = model.MetaKeywords,
                    MetaTitle = model.MetaTitle

                };

                // Success is when the service returns exactly 1; any other value shows the error
                // notification. Both outcomes redirect to Index, so on a failed update the form is
                // not shown again.
                var result = _collectionService.UpdateCollection(collection);
                if (result == 1)
                    SuccessNotification("Collection has been updated!", true);
                else
                    ErrorNotification("Opps...something went wrong. Please try again!", true);

                return RedirectToAction("Index");
            }

            return View(model);
        }

        //Delete
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // No lookup comes before the delete. The success notification follows whenever the
            // service call returns without throwing.
            _collectionService.DeleteCollection(id);

            SuccessNotification("Record is deleted", true);
            return RedirectToAction("Index");
        }

        #endregion Edit

        #region Items

        /// <summary>
        /// Lower-cases the text, strips the characters | &amp; / \ # @ !, and turns each space into
        /// a hyphen. For example, "Summer &amp; Sun" becomes "summer  sun" once the ampersand is
        /// removed, then "summer--sun". A null input throws at ToLower.
        /// </summary>
        private string GetSeoName(string inpt)
        {
            string retVal = inpt.ToLower();
            retVal = retVal.Replace("|", "");
            retVal = retVal.Replace("&", "");
            retVal = retVal.Replace("/", "");
            retVal = retVal.Replace("\\", "");
            retVal = retVal.Replace("#", "");
            retVal = retVal.Replace("@", "");
            retVal = retVal.Replace("!", "");
            retVal = retVal.Replace(" ", "-");
            return retVal;
        }
        //List
        [HttpPost]
        public ActionResult ItemsList(DataSourceRequest command, CollectionItemModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // Loads the items of the posted CollectionId, passing null as the service's second
            // argument.
            var items = _collectionService.GetCollectionItems(model.CollectionId, null);

            var gridModel = new List<CollectionItemModel>();
            for (int i = 0; i < items.Count; i++)
            {
                var x = items[i];

                // 0 is passed when the item has no picture. PictureUrl stays an empty string
                // unless the lookup returns a picture.
                int picId = 0;
                if (x.PictureId.HasValue)
                    picId = x.PictureId.Value;

                var picture = _pictureService.GetPictureById(picId);
                var picPath = "";
                if (picture != null)
                {
                    picPath = _pictureService.GetPictureUrl(picture);
                }

                // Nullable Category and Published values are flattened with GetValueOrDefault, so
                // a null becomes 0 and false in the grid row.
                var itemModel = new CollectionItemModel()
                {
                    Id = x.Id,
                    PictureId = picId,
                    PictureUrl = picPath,
                    DisplayOrder = x.DisplayOrder,
                    Name = x.Name,
                    Title = x.Title,
                    Body = x.Body,
                    Description = x.Description,
                    CollectionId = x.CollectionId,
                    Category = x.Category.GetValueOrDefault(),
                    Published = x.Published.GetValueOrDefault(),
                    SubmittedDate = x.SubmittedDate
                };

                gridModel.Add(itemModel);
            }

            var gridModelResult = new DataSourceResult
            {
                Data = gridModel.ToList(),
                Total = gridModel.Count
            };

            return Json(gridModelResult);
        }

        //create
        [HttpPost, ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public ActionResult ItemCreate(CollectionItem model, int pictureId)
        {
            // ValidateInput(false) turns off ASP.NET request validation for this action, so markup
            // in Body and the other posted fields reaches the model binder.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // The system name comes from Name, or from Title when Name is blank. For example, Name
            // "" and Title "New Lamp" give "new-lamp". When Name is blank, Title must not be null
            // or ToLower throws.
            var sn = !string.IsNullOrWhiteSpace(model.Name) ? GetSeoName(model.Name) : GetSeoName(model.Title);
            // Blank text fields are stored as empty strings, Title falls back to Name, and
            // Published is forced to true. DisplayOrder, PictureId, Category and CollectionId are
            // copied as posted.
            CollectionItem item = new CollectionItem
            {
                Published = true,
                DisplayOrder = model.DisplayOrder,
                MetaDescription = !string.IsNullOrWhiteSpace(model.MetaDescription) ? model.MetaDescription : "",
                MetaKeywords = !string.IsNullOrWhiteSpace(model.MetaKeywords) ? model.MetaKeywords : "",
                MetaTitle = !string.IsNullOrWhiteSpace(model.MetaTitle) ? model.MetaTitle : "",
                Name = !string.IsNullOrWhiteSpace(model.Name) ? model.Name : "",
                Title = !string.IsNullOrWhiteSpace(model.Title) ? model.Title : model.Name,
                Description = !string.IsNullOrWhiteSpace(model.Description) ? model.Description : "",
                Body = !string.IsNullOrWhiteSpace(model.Body) ? model.Body : "",
                SystemName = sn,
                PictureId = model.PictureId,
                Category = model.Category,
                CollectionId = model.CollectionId
            };

            _collectionService.InsertCollectionItem(item);

            // The picture is looked up by the separate pictureId argument, not by model.PictureId.
            // Because this runs after the insert, the item is stored even when no picture is
            // found, and the picture update is then skipped. UpdatePicture reloads the stored
            // binary and writes it back with sn as the SEO filename, along with Name and Title.
            var picture = _pictureService.GetPictureById(pictureId);
            if (picture != null)
                _pictureService.UpdatePicture(picture.Id,
                        _pictureService.LoadPictureBinary(picture),
                                                     picture.MimeType,
                                                     sn,
                                                     model.Name,
                                                     model.Title, true, true);

            SuccessNotification("Saved! A new record has been added", true);

            // AllowGet lets the JSON result be returned even when the action is reached by GET.
            return Json(new { Result = true }, JsonRequestBehavior.AllowGet);
        }

        //edit
        [HttpPost, AdminAntiForgery(true)]
        public ActionResult ItemUpdate(CollectionItemModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // Only Id, Title and DisplayOrder, plus SystemName when the title is not blank, are
            // set on the entity passed to the service.
            CollectionItem collection = new CollectionItem
            {
                Id = model.Id,
                Title = model.Title,
                DisplayOrder = model.DisplayOrder
            };

            if (!string.IsNullOrWhiteSpace(model.Title))
                collection.SystemName = GetSeoName(model.Title);

            var retVal = _collectionService.UpdateCollectionItem(collection);

            // The picture is renamed only after the service reports exactly 1 and the model
            // carries a PictureId.
            if (retVal == 1)
            {
                if (model.PictureId.HasValue)
                {
                    var picture = _pictureService.GetPictureById(model.PictureId.Value);
                    // The item update has already been saved when this exception is thrown.
                    if (picture == null)
                        throw new ArgumentException("No picture found with the specified id");
                    _pictureService.SetSeoFilename(picture.Id, GetSeoName(model.Title));
                }
            }

            // An empty JSON result is returned whether or not the update or the rename happened.
            return new NullJsonResult();
        }

        //delete
        [HttpPost, AdminAntiForgery(true)]
        public ActionResult ItemDelete(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            //get collection item
            var item = _collectionService.GetCollectionItemById(id);

            // An unknown id does nothing and still returns the empty JSON result.
            if (item != null)
            {
                //delete a collection item
                _collectionService.DeleteCollectionItem(item.Id);

                // The item is deleted before the picture lookup, so a missing picture throws only
                // after the item row is already gone.
                if (item.PictureId.HasValue)
                {
                    var picture = _pictureService.GetPictureById(item.PictureId.Value);
                    if (picture == null)
                        throw new ArgumentException("No picture found with the specified id");
                    //delete a picture
                    _pictureService.DeletePicture(picture);
                }
            }
            return new NullJsonResult();
        }

        /// <summary>
        /// Item version of MapToModel, with the same rules: a null PictureId becomes 0, and
        /// Published must hold a value or Value throws.
        /// </summary>
        private CollectionItemModel MapToModel(CollectionItem item)
        {
            CollectionItemModel model = new CollectionItemModel
            {
                Id = item.Id,
                MetaTitle = item.MetaTitle,
                MetaDescription = item.MetaDescription,
                MetaKeywords = item.MetaKeywords,
                Name = item.Name,
                Title = item.Title,
                Description = item.Description,
                Body = item.Body,
                DisplayOrder = item.DisplayOrder,
                PictureId = item.PictureId ?? 0,
                Published = item.Published.Value,
                SystemName = item.SystemName
            };
            return model;
        }
        #endregion Items
    }
}

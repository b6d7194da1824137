/*
 * Serves admin pages for projects in the same pattern as collections: a GET action renders a form,
 * then an anti-forgery-protected POST maps the posted model onto a Project entity, passes it to
 * the project service and redirects to Index. The List endpoint returns the projects to the grid
 * as JSON. Every action except Index first checks the topic-management permission. Picture ids are
 * stored as nullable, so a form value of 0 and a stored null are converted into each other when
 * loading and saving.
 */
using Albelio.Admin.Models.Fenmetor.Project;
using Albelio.Core.Domain.Media;
using Albelio.Services.Fenmetor.Project;
using Albelio.Services.Media;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    public class ProjectController : BaseAdminController
    {
        /// <summary>
        /// Supplied through the constructor. The permission service gates each action except Index,
        /// returning the access-denied view on failure.
        /// </summary>
        private readonly IPermissionService _permissionService;
        private IProjectService _projectService;
        private IPictureService _pictureService;

        #region Constructor

        public ProjectController(IPermissionService permissionService,
                                IProjectService projectService,
                                IPictureService pictureService
                                )
        {
            this._permissionService = permissionService;
            this._projectService = projectService;
            this._pictureService = pictureService;
        }

        #endregion Constructor

        #region Utilities

        /// <summary>
        /// Sets the project picture's SEO filename from the project name. A null PictureId becomes
        /// 0, and nothing is renamed unless a picture is found for that id.
        /// </summary>
        [NonAction]
        protected virtual void UpdatePictureSeoNames(Project project)
        {
            var picId = 0;
            if (project.PictureId.HasValue)
                picId = project.PictureId.Value;
            var picture = _pictureService.GetPictureById(picId);
            if (picture != null)
                _pictureService.SetSeoFilename(picture.Id,
                                                     _pictureService.GetPictureSeName(project.Name));
        }

        #endregion Utilities

        #region Projects

        //List
        public ActionResult Index() => View();

        [HttpPost]
        public ActionResult List(DataSourceRequest command, ProjectViewModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // Returns the projects from GetProjects(0) with Total set to the count of that list.
            var projects = _projectService.GetProjects(0);
            foreach (var item in projects)
            {
                // Body is blanked on each returned entity so the grid JSON does not carry body
                // text.
                item.Body = "";
            }
            var gridModel = new DataSourceResult
            {
                Data = projects,
                Total = projects.Count
            };
            return Json(gridModel);
        }

        //Create
        public ActionResult Create()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();
            // A new form starts with DisplayOrder 100 and Published set to true.
            var model = new ProjectViewModel();

            //default values
            model.DisplayOrder = 100;
            model.Published = true;

            return View(model);
        }

        [ValidateAntiForgeryToken]
        [HttpPost]
        [ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult Create(ProjectViewModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            if (ModelState.IsValid)
            {
                // TryUpdateModel binds the request values onto the model a second time. The entity
                // is built only when both this binding and the ModelState check succeed; otherwise
                // the form is shown again.
                if (TryUpdateModel(model))
                {
                    // Title and SystemName fall back to Name when blank, and a PictureId of 0 or
                    // less is stored as null. For example, PictureId 0 saves null and PictureId 12
                    // saves 12. SubmittedDate is set to the server's local time at insert.
                    Project project = new Project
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
                        PictureId = model.PictureId > 0 ? model.PictureId : (int?)null,
                        SubmittedDate = DateTime.Now
                    };

                    _projectService.Insert(project);

                    SuccessNotification("Saved! A new record has been added", true);
                    return RedirectToAction("Index");
                }
            }

            //If we got this far, something failed, redisplay form
            return View(model);
        }

        /// <summary>
        /// A stored null PictureId becomes 0 for the form, the reverse of the save-side conversion.
        /// Published.Value throws InvalidOperationException when the stored flag is null.
        /// </summary>
        private ProjectViewModel MapToModel(Project entity)
        {
            ProjectViewModel model = new ProjectViewModel
            {
                Id = entity.Id,
                Published = entity.Published.Value,
                DisplayOrder = entity.DisplayOrder,
                MetaTitle = entity.MetaTitle,
                MetaDescription = entity.MetaDescription,
                MetaKeywords = entity.MetaKeywords,
                Name = entity.Name,
                Title = entity.Title,
                Description = entity.Description,
                Body = entity.Body
                ,PictureId = entity.PictureId ?? 0
                ,SystemName = entity.SystemName
            };
            return model;
        }

        //Edit
        public ActionResult Edit(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            // An unknown id sends the user back to the list.
            var project = _projectService.GetById(id);

            //No project found with the specified id
            if (project == null)
                return RedirectToAction("Index");

            ProjectViewModel model = MapToModel(project);

            return View(model);
        }

        [ValidateAntiForgeryToken]
        [HttpPost]
        [ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult Edit(ProjectViewModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageTopics))
                return AccessDeniedView();

            if (ModelState.IsValid)
            {
                // The entity is rebuilt from the posted model without loading the stored project.
                // SubmittedDate is not set on it, and a blank Title or SystemName is sent as
                // posted with no fallback to Name.
                Project project = new Project
                {
                    Id = model.Id,
                    Body = model.Body,
                    Title = model.Title,
                    Name = model.Name,
                    SystemName = model.SystemName,
                    Published = model.Published,
                    Description = model.Description,
                    DisplayOrder = model.DisplayOrder,
                    MetaTitle = model.MetaTitle,
                    MetaDescription = model.MetaDescription,
                    MetaKeywords = model.MetaKeywords,
                    PictureId = model.PictureId > 0 ? model.PictureId : (int?)null
                };

                // Success is an exact return of 1; any other value shows the error notification.
                // Both paths redirect to Index.
                var result = _projectService.Update(project);
                if (result == 1)
                    SuccessNotification("Project has been updated!", true);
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
            // call returns without throwing.
            _projectService.Delete(id);

            SuccessNotification("Record is deleted", true);
            return RedirectToAction("Index");
        }

        #endregion Projects
    }
}

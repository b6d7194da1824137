/*
 * Serves the admin pages that list, create and edit standard vital parameters, each with a name,
 * measure unit, description, min and max interval, and status. Every action first checks the
 * ManageVitalParameters permission and returns the access-denied view when that check fails. The
 * list page renders an empty model, and its grid posts to the search action, which gets one page
 * from the service and returns JSON rows. The create and edit GET actions fill a
 * StandardParamModel through PrepareStandardParamModel and add one locale entry per language.
 * Their POST actions copy the model onto the entity, insert or update it through the service, and
 * only then write the localized Name, Description and MeasureUnit through
 * UpdateLocalesStandardParam.
 */
using Albelio.Admin.Models.VitalParameters;
using Albelio.Core;
using Albelio.Core.Domain.VitalParameters;
using Albelio.Services.Customers;
using Albelio.Services.Doctors;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Services.VitalParameters;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using System;
using System.Linq;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    public class VitalParametersController : BaseAdminController
    {
        #region Fields

        /// <summary>
        /// Each service is supplied once through the constructor and kept read-only for the
        /// controller's lifetime.
        /// </summary>
        private readonly IVitalParametersService _vitalParametersService;
        private readonly ICustomerVitalParameterEntryService _customerVitalParameterEntryService;
        private readonly IPermissionService _permissionService;
        private readonly ILocalizationService _localizationService;
        private readonly IDoctorService _doctorService;
        private readonly ICustomerService _customerservice;
        private readonly IWorkContext _workContext;
        private readonly ILanguageService _languageService;
        private readonly ILocalizedEntityService _localizedEntityService;

        #endregion

        #region Ctor

        public VitalParametersController(IVitalParametersService vitalParametersService,
            ICustomerVitalParameterEntryService customerVitalParameterEntryService,
            IPermissionService permissionService,
            ILocalizationService localizationService,
            IDoctorService doctorService,
            ICustomerService customerservice,
			IWorkContext workContext,
			ILanguageService languageService,
			ILocalizedEntityService localizedEntityService)
        {
            _vitalParametersService = vitalParametersService;
            _customerVitalParameterEntryService = customerVitalParameterEntryService;
            _permissionService = permissionService;
            _localizationService = localizationService;
            _doctorService = doctorService;
            _customerservice = customerservice;
            _workContext = workContext;
            _languageService = languageService;
            _localizedEntityService = localizedEntityService;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// With an entity, this copies every edited column onto the model. With null, as on the
        /// create page, it leaves the other fields at their defaults and only sets Status to true,
        /// so a new parameter starts out active. NonAction keeps it from being called as an action.
        /// </summary>
        [NonAction]
        protected virtual void PrepareStandardParamModel(StandardParamModel model, VitalParametersStandardNomenclator standardParameter)
        {
            if (standardParameter != null)
            {
                model.Id = standardParameter.Id;
                model.Name = standardParameter.Name;
                model.MeasureUnit = standardParameter.MeasureUnit;
                model.Description = standardParameter.Description;
                model.IntervalMin = standardParameter.IntervalMin;
                model.IntervalMax = standardParameter.IntervalMax;
                model.Status = standardParameter.Status;
            }
            else
            {
                model.Status = true;
            }
        }

        #endregion

        #region Methods

        #region Standard params

        //list
        public ActionResult VitalParametersStandardList()
        {
            // The same permission guard opens every action, so no page or JSON data is built for a
            // user who lacks ManageVitalParameters.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageVitalParameters))
                return AccessDeniedView();

            var model = new VitalParametersStandardListModel();

            return View(model);
        }

        [HttpPost]
        public ActionResult VitalParametersStandardListSearch(DataSourceRequest command, VitalParametersStandardListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageVitalParameters))
                return AccessDeniedView();

            // The grid's Page starts at 1, while the service gets Page - 1. For example, grid page
            // 1 with size 10 asks for index 0, and page 3 asks for index 2.
            var standardParametersList = _vitalParametersService.GetAllStandardParameters(model.SearchTerm, command.Page - 1, command.PageSize);

            // Data holds only the current page of rows. Total comes from TotalCount, the full
            // number of matches, so the grid can draw its pager.
            var gridModel = new DataSourceResult()
            {
                Data = standardParametersList.Select(x =>
                {
                    return new StandardParamGridModel()
                    {
                        Id = x.Id,
                        Name = x.Name,
                        MeasureUnit = x.MeasureUnit,
                       Description = x.Description,
                       IntervalMin = x.IntervalMin,
                       IntervalMax = x.IntervalMax,
                       Status = x.Status,
                    };
                }),
                Total = standardParametersList.TotalCount
            };

            return Json(gridModel);
        }

        //create
        public ActionResult CreateStandardParameter()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageVitalParameters))
                return AccessDeniedView();

            var model = new StandardParamModel();
            // Passing null gives a blank form with Status already checked.
            PrepareStandardParamModel(model, null);
           //locales
           this.AddLocales(_languageService, model.Locales);
            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult CreateStandardParameter(StandardParamModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageVitalParameters))
                return AccessDeniedView();

            // Every existing standard parameter is loaded and compared by Name with the string ==
            // operator, so "Pulse" and "pulse" count as different names. A match redirects to a
            // fresh create form with a warning, before ModelState is even checked.
            var standardParams = _vitalParametersService.GetStandardParams();

            foreach(var t in standardParams)
            {
                if(t.Name == model.Name)
                {
                    ErrorNotification(_localizationService.GetResource("standard.param.warning"), true);
                    return RedirectToAction("CreateStandardParameter");
                }
            }

            // The entity is declared outside the validity block so that the code after it can
            // still check its Id when validation or the insert fails.
            var standardParam = new VitalParametersStandardNomenclator();
            if (ModelState.IsValid)
            {
                try
                {
                    standardParam.Name = model.Name;
                    standardParam.MeasureUnit = model.MeasureUnit;
                    standardParam.Description = model.Description;
                    standardParam.IntervalMin = model.IntervalMin;
                    standardParam.IntervalMax = model.IntervalMax;
                    standardParam.Status = model.Status;

                    // The insert comes first; the localized values are written only after it,
                    // against the same entity object.
                    _vitalParametersService.InsertStandardParam(standardParam);
                    //locales
                    UpdateLocalesStandardParam(standardParam, model);

                    SuccessNotification(_localizationService.GetResource("standard.param.created"));

                    // continueEditing picks the next page. When it is true, the redirect goes to
                    // the edit page for the Id that standardParam holds after the insert;
                    // otherwise it goes back to the list.
                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName();

                        return RedirectToAction("EditStandardParam", new { id = standardParam.Id });
                    }

                    return RedirectToAction("VitalParametersStandardList");
                }
                catch (Exception exc)
                {
                    // Any exception from the insert or the localization writes is shown as a
                    // notification. Control then falls through and redisplays the form with the
                    // posted values.
                    ErrorNotification(exc.Message, false);
                }
            }

            //If model is not valid
            if (standardParam.Id > 0)
                PrepareStandardParamModel(model,standardParam);

            // The posted model is redisplayed. Its fields are refilled from the entity only when
            // standardParam already has a positive Id.
            return View(model);
        }

        //edit
        public ActionResult EditStandardParam(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageVitalParameters))
                return AccessDeniedView();

            // An unknown id sends the user back to the list instead of showing an empty edit form.
            var standardParam = _vitalParametersService.GetStandardParamById(id);
            if (standardParam == null)
            {
                return RedirectToAction("VitalParametersStandardList");
            }

            var model = new StandardParamModel();
            PrepareStandardParamModel(model, standardParam);

            // For each language, AddLocales runs this callback to fill that locale's Name,
            // Description and MeasureUnit from the values stored for that language ID.
            this.AddLocales(_languageService, model.Locales, (locale, languageId) =>
            {
                locale.Name = standardParam.GetLocalized(x => x.Name, languageId, false, false);
                locale.Description = standardParam.GetLocalized(x => x.Description, languageId, false, false);
                locale.MeasureUnit = standardParam.GetLocalized(x => x.MeasureUnit, languageId, false, false);
            });

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditStandardParam(StandardParamModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageVitalParameters))
                return AccessDeniedView();

            // The entity is fetched again by the posted Id, so an Id that no longer resolves
            // returns to the list without saving anything.
            var standardParam = _vitalParametersService.GetStandardParamById(model.Id);
            if (standardParam == null)
            {
                return RedirectToAction("VitalParametersStandardList");
            }

            // Unlike create, editing does not check for duplicate names, so renaming a parameter
            // to an existing name is not stopped here.
            if (ModelState.IsValid)
            {
                try
                {
                    standardParam.Name = model.Name;
                    standardParam.MeasureUnit = model.MeasureUnit;
                    standardParam.Description = model.Description;
                    standardParam.IntervalMin = model.IntervalMin;
                    standardParam.IntervalMax = model.IntervalMax;
                    standardParam.Status = model.Status;

                    // The update comes before the locale writes, the same order as in create.
                    _vitalParametersService.UpdateStandardParam(standardParam);

                    UpdateLocalesStandardParam(standardParam, model);

                    SuccessNotification(_localizationService.GetResource("standard.param.modified"));

                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName();

                        // Save-and-continue reloads this edit page, which reads the stored values
                        // back, including the localized ones.
                        return RedirectToAction("EditStandardParam", new { id = standardParam.Id });
                    }

                    return RedirectToAction("VitalParametersStandardList");
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If model is not valid
            PrepareStandardParamModel(model, standardParam);

            // Before redisplay, the model is refilled from the entity. After a failed update, the
            // entity already carries the posted values assigned above, so the form still shows
            // what the user typed.
            return View(model);
        }
        [NonAction]
        protected virtual void UpdateLocalesStandardParam(VitalParametersStandardNomenclator standardParam, StandardParamModel model)
        {
            // For each language entry on the model, three localized values are saved: Name,
            // Description and MeasureUnit. Each value is passed to the service as it was posted.
            foreach (var local in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(standardParam,
                                                               x => x.Name,
                                                               local.Name,
                                                               local.LanguageId);
                _localizedEntityService.SaveLocalizedValue(standardParam,
                                                               x => x.Description,
                                                               local.Description,
                                                               local.LanguageId);
                _localizedEntityService.SaveLocalizedValue(standardParam,
                                                               x => x.MeasureUnit,
                                                               local.MeasureUnit,
                                                               local.LanguageId);
            }
        }

        #endregion
        #endregion
    }
}

/*
 * Admin MVC controller that lists, creates and edits company records. Every action first checks
 * the ManageCompanies permission and returns the access-denied view if that check fails. The
 * Create and Edit posts copy the posted CompanyModel onto a Company entity and save it through the
 * company service. They then show a localized success notice and redirect either back to Edit or
 * to List, depending on the continueEditing flag. Marking a company deleted is refused while the
 * nutritionist service still returns any nutritionists for that company.
 */
using Albelio.Admin.Models.Company;
using Albelio.Core.Domain.Companies;
using Albelio.Services.Companies;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using System;
using System.Linq;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    public class CompanyController : BaseAdminController
    {

        #region Fields

        private readonly IPermissionService _permissionService;
        private readonly ICompanyService _companyService;
        private readonly IOnlineNutritionistService _onlineNutritionistService;
        private readonly ILocalizationService _localizationService;
        private readonly IDateTimeHelper _dateTimeHelper;

        #endregion

        #region Ctor

        public CompanyController(IPermissionService permissionService,
            ICompanyService companyService,
            IOnlineNutritionistService onlineNutritionistService,
            ILocalizationService localizationService,
            IDateTimeHelper dateTimeHelper)
        {
            _permissionService = permissionService;
            _companyService = companyService;
            _onlineNutritionistService = onlineNutritionistService;
            _localizationService = localizationService;
            _dateTimeHelper = dateTimeHelper;
        }

        #endregion

        #region Methods

        public ActionResult List()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCompanies))
                return AccessDeniedView();

            return View();
        }

        [HttpPost]
        public ActionResult CompaniesList(DataSourceRequest command)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCompanies))
                return AccessDeniedView();

            // Every matching company is materialized into one result, so Total is simply the
            // number of rows returned here.
            var models = _companyService.GetAllCompanies(true)
                .Select(x => new CompanyModel { Id = x.Id, Name = x.Name, Deleted = x.Deleted })
                .ToList();

            var model = new DataSourceResult
            {
                Data = models,
                Total = models.Count
            };

            return Json(model);
        }

        public ActionResult Create()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCompanies))
                return AccessDeniedView();

            // A new company starts with PictureId 0, and Edit also turns a missing stored picture
            // into 0 through GetValueOrDefault, so the view sees one value for "no picture".
            var model = new CompanyModel
            {
                PictureId = 0
            };

            return View(model);
        }

        /// <summary>
        /// continueEditing comes from the posted form through the attribute. When it is true the
        /// user lands on Edit for the new record, otherwise on List.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult Create(CompanyModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCompanies))
                return AccessDeniedView();

            if (ModelState.IsValid)
            {
                // Deleted and the UTC creation time are set here and are not taken from the post.
                // The redirect below reads company.Id, so it depends on InsertCompany having
                // filled it in.
                var company = new Company
                {
                    Name = model.Name,
                    Details = model.Details,
                    PictureId = model.PictureId,
                    MobilePaySignature = model.MobilePaySignature,
                    MobilePayFolderName = model.MobilePayFolderName,
                    Deleted = false,
                    CreatedOnUTC = DateTime.UtcNow
                };

                _companyService.InsertCompany(company);

                SuccessNotification(_localizationService.GetResource("Admin.Companies.Added"));

                return continueEditing ? RedirectToAction("Edit", new { id = company.Id }) : RedirectToAction("List");
            }

            // Invalid input redisplays the form with the submitted values and validation messages,
            // and nothing is saved.
            return View(model);
        }

        public ActionResult Edit(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCompanies))
                return AccessDeniedView();

            var company = _companyService.GetCompanyById(id);

            // An unknown id returns to the list without an error message.
            if (company == null)
                return RedirectToAction("List");

            // CreatedOn is display text only: the stored UTC time is converted to the user's time
            // and formatted as day/month/year with a 24-hour clock. The Edit post never writes it
            // back.
            var model = new CompanyModel
            {
                Id = company.Id,
                Name = company.Name,
                PictureId = company.PictureId.GetValueOrDefault(),
                Details = company.Details,
                MobilePaySignature = company.MobilePaySignature,
                MobilePayFolderName = company.MobilePayFolderName,
                Deleted = company.Deleted,
                CreatedOn = _dateTimeHelper.ConvertToUserTime(company.CreatedOnUTC, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm:ss")

            };

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult Edit(CompanyModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCompanies))
                return AccessDeniedView();

            var company = _companyService.GetCompanyById(model.Id);

            if (company == null)
                return RedirectToAction("List");

            // This check runs before model validation. A request to delete a company that still
            // has nutritionists therefore always redirects to Edit with an error, even when other
            // fields are invalid, and the other posted changes are discarded too.
            if (model.Deleted)
            {
                var hasCompanyNutritionists = _onlineNutritionistService.GetAllNutritionistsByCompanyId(company.Id).Any();

                if (hasCompanyNutritionists)
                {
                    ErrorNotification(_localizationService.GetResource("Admin.Company.Delete.NotAllowed"));
                    return RedirectToAction("Edit", new { id = company.Id });
                }
            }

            // Every editable field, including Deleted, is overwritten from the model, while Id and
            // CreatedOnUTC keep their stored values. Clearing Deleted to restore a company goes
            // through without the nutritionist check.
            if (ModelState.IsValid)
            {
                company.Name = model.Name;
                company.PictureId = model.PictureId;
                company.Details = model.Details;
                company.MobilePaySignature = model.MobilePaySignature;
                company.MobilePayFolderName = model.MobilePayFolderName;
                company.Deleted = model.Deleted;

                _companyService.UpdateCompany(company);

                SuccessNotification(_localizationService.GetResource("Admin.Companies.Updated"));

                return continueEditing ? RedirectToAction("Edit", new { id = company.Id }) : RedirectToAction("List");
            }

            return View(model);
        } 

        #endregion
    }
}

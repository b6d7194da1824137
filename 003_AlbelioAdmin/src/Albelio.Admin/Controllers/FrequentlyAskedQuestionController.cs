/*
 * Serves the admin pages for frequently asked questions: a paged grid, plus create, edit and
 * delete forms. Every action first checks the ManageFrequentlyAskedQuestions permission and
 * returns the access-denied view if the check fails. Create and edit write the base Question,
 * Answer and Published values through the FAQ service, then store per-language Question and Answer
 * values through UpdateLocales, which runs after the save. The List page renders an empty model,
 * and its grid loads rows from ListFaq as JSON. Creation times are converted from UTC to the
 * user's time and shown as text.
 */
using Albelio.Admin.Models.FrequentlyAskedQuestions;
using Albelio.Core.Domain.FrequentlyAskedQuestions;
using Albelio.Services;
using Albelio.Services.FrequentlyAskedQuestions;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using System;
using System.Linq;
using System.Web.Mvc;
using System.Globalization;

namespace Albelio.Admin.Controllers
{
    public class FrequentlyAskedQuestionController : BaseAdminController
    {
        /// <summary>
        /// Single store for FAQ records, used for lookups, paging, insert, update and delete.
        /// </summary>
        private readonly IFrequentlyAskedQuestionService _frequentlyaskedquestionService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ILocalizationService _localizationService;
        private readonly IPermissionService _permissionService;
        private readonly ILocalizedEntityService _localizedEntityService;
        private readonly ILanguageService _languageService;

        public FrequentlyAskedQuestionController(IFrequentlyAskedQuestionService frequentlyaskedquestionService,
            IDateTimeHelper dateTimeHelper,
            ILocalizationService localizationService,
            IPermissionService permissionService,
            ILocalizedEntityService localizedEntityService,
            ILanguageService languageService)
        {
            this._frequentlyaskedquestionService = frequentlyaskedquestionService;
            this._dateTimeHelper = dateTimeHelper;
            this._localizationService = localizationService;
            this._permissionService = permissionService;
            this._localizedEntityService = localizedEntityService;
            this._languageService = languageService;
        }

        [NonAction]
        protected virtual void UpdateLocales(FrequentlyAskedQuestion faq, FrequentlyAskedQuestionModel model)
        {
            // Writes one Question and one Answer value per posted locale, keyed by that locale's
            // LanguageId; an empty Locales list saves nothing.
            foreach (var local in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(faq, x => x.Question, local.Question, local.LanguageId);
                _localizedEntityService.SaveLocalizedValue(faq, x => x.Answer, local.Answer, local.LanguageId);
            }
        }


        public ActionResult Index()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageFrequentlyAskedQuestions))
                return AccessDeniedView();
            
            // The controller has no index page of its own, so it sends authorized users to the
            // grid page.
            return RedirectToAction("List");
        }

        public ActionResult List()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageFrequentlyAskedQuestions))
                return AccessDeniedView();
            var model = new FrequentlyAskedQuestionModel();
            return View(model);
        }

        public ActionResult ListFaq(DataSourceRequest command)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageFrequentlyAskedQuestions))
                return AccessDeniedView();
            // Passes the grid's page number minus one as the page index, so grid page 1 asks the
            // service for index 0.
            var faqItems = _frequentlyaskedquestionService.GetAllFrequentlyAskedQuestions(command.Page -1, command.PageSize);
			// Total carries the full TotalCount rather than the size of this page, so the grid can
			// show how many pages exist.
			var gridModel = new DataSourceResult
			{
				Data = faqItems.Select(m => new FrequentlyAskedQuestionModel
				{
					Id = m.Id,
                    Question = m.GetLocalized(x => x.Question),
                    Answer = m.GetLocalized(x => x.Answer),
                    Published = m.Published,
                    CreatedOnUtc = _dateTimeHelper.ConvertToUserTime(m.CreatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)
				}),
				Total = faqItems.TotalCount
			};
			return Json(gridModel);
        }

        public ActionResult CreateFAQ()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageFrequentlyAskedQuestions))
                return AccessDeniedView();
            var model = new FrequentlyAskedQuestionModel();
            // Fills model.Locales through AddLocales so the view can show empty per-language
            // fields.
            AddLocales(_languageService, model.Locales);
            return View(model);
        }

        /// <summary>
        /// continueEditing is bound from the "save-continue" form field, so it tells apart the
        /// submit button that keeps the editor open.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult CreateFAQ(FrequentlyAskedQuestionModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageFrequentlyAskedQuestions))
                return AccessDeniedView();
            if (ModelState.IsValid)
            {
                var faq = new FrequentlyAskedQuestion{
                    Answer = model.Answer,
                    Question = model.Question,
                    Published = model.Published
                };

                // The creation time is stamped here in UTC and never taken from the form; the edit
                // action does not change it later.
                faq.CreatedOnUtc = DateTime.UtcNow;

                _frequentlyaskedquestionService.InsertFrequentlyAskedQuestion(faq);
                // Runs after the insert so the localized values are saved against the stored
                // record, whose Id the redirect below also uses.
                UpdateLocales(faq, model);
                SuccessNotification(_localizationService.GetResource("Admin.FAQ.Added.Notification"));

                return (continueEditing) ? RedirectToAction("EditFAQ", new { id = faq.Id }) : RedirectToAction("List");
            }

            // On validation failure the posted model, including its posted Locales, is shown again
            // with its errors.
            return View(model);
        }

        public ActionResult EditFAQ(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageFrequentlyAskedQuestions))
                return AccessDeniedView();
            var faq = _frequentlyaskedquestionService.GetFrequentlyAskedQuestionById(id);

            // An unknown id sends the user back to the grid instead of showing an error.
            if (faq == null)
                return RedirectToAction("List");

            // Question and Answer here are the stored base values, not localized ones, so the main
            // fields edit exactly what was saved.
            var model = new FrequentlyAskedQuestionModel{
                Id = faq.Id,
                Question = faq.Question,
                Answer = faq.Answer,
                Published = faq.Published,
                CreatedOnUtc = _dateTimeHelper.ConvertToUserTime(faq.CreatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)
            };

            // Each language's stored Question and Answer are read back into its locale entry, so a
            // language with a saved value is shown with it on the form.
            AddLocales(_languageService, model.Locales, (locale, languageId) => {
                locale.Question = faq.GetLocalized(x => x.Question, languageId, false, false);
                locale.Answer = faq.GetLocalized(x => x.Answer, languageId, false, false);
            });
            
            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult EditFAQ(FrequentlyAskedQuestionModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageFrequentlyAskedQuestions))
                return AccessDeniedView();
            var faq = _frequentlyaskedquestionService.GetFrequentlyAskedQuestionById(model.Id);

            // A record removed after the form was opened leads back to the grid, and the posted
            // changes are dropped.
            if (faq == null)
                return RedirectToAction("List");

            if (ModelState.IsValid)
            {
                faq.Id = model.Id;
                faq.Question = model.Question;
                faq.Answer = model.Answer;
                faq.Published = model.Published;

                // CreatedOnUtc is left untouched, so an edit keeps the original creation time.
                _frequentlyaskedquestionService.UpdateFrequentlyAskedQuestion(faq);
                UpdateLocales(faq, model);
                SuccessNotification(_localizationService.GetResource("Admin.FAQ.UpdatedQuestion"));
                return (continueEditing) ? RedirectToAction("EditFAQ", new { id = faq.Id }) : RedirectToAction("List");
            }

            return View(model);
        }


        /// <summary>
        /// Deletion accepts only POST, so a plain link or GET request cannot trigger it.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteFAQ(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageFrequentlyAskedQuestions))
                return AccessDeniedView();
            var faq = _frequentlyaskedquestionService.GetFrequentlyAskedQuestionById(id);

            // A missing record redirects to the grid without showing the success notification.
            if (faq == null)
                return RedirectToAction("List");

            _frequentlyaskedquestionService.DeleteFrequentlyaskedquestionItem(faq);

            SuccessNotification(_localizationService.GetResource("Admin.Faq.Deleted.Notification"));
            return RedirectToAction("List");
        }



        #region Utilities

        /// <summary>
        /// Builds a grid-style model with Question and Answer localized for the current context,
        /// using the same date format as ListFaq.
        /// </summary>
        private FrequentlyAskedQuestionModel PrepareFAQoModel(FrequentlyAskedQuestion model)
        {
            return new FrequentlyAskedQuestionModel
            {
                Id = model.Id,
                Question = model.GetLocalized(x => x.Question),
                Answer = model.GetLocalized(x => x.Answer),
                Published = model.Published,
                CreatedOnUtc = _dateTimeHelper.ConvertToUserTime(model.CreatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)
            };
        }


        #endregion
    }
}

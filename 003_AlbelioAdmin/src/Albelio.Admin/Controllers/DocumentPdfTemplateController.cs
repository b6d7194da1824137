/*
 * Admin MVC controller for editing and test-rendering three PDF document templates: medical
 * report, medical document and proforma invoice. Each kind has the same chain of actions behind
 * its own permission. A landing action finds the template by a fixed system name and redirects to
 * its edit page. A GET/POST edit pair maps between entity and model, saves per-language Header,
 * Body and Footer through UpdateLocales, and shows an HTML list of placeholder tokens from
 * GetAllowedTokens. A GET/POST test pair builds sample input from a consultation, has the
 * generator helper render a PDF, stores it as a Download, and redirects to a page that opens it.
 */
using Albelio.Admin.Extensions;
using Albelio.Admin.Models.DocumentPdfTemplate;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Doctors;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Messages;
using Albelio.Services.Questionnaire;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers {
    public class DocumentPdfTemplateController : BaseAdminController {
        #region Fields

        /// <summary>
        /// Injected services, assigned once in the constructor and only read afterwards.
        /// </summary>
        private readonly IDocumentPdfTemplateService _documentPdfTemplateService;
        private readonly IDoctorService _doctorService;
        private readonly IDownloadService _downloadService;
        private readonly IQuestionnaireService _questionnaireService;
        private readonly IPictureService _pictureService;
        private readonly IPermissionService _permissionService;
        private readonly ILocalizationService _localizationService;
        private readonly ILocalizedEntityService _localizedEntityService;
        private readonly ILanguageService _languageService;
        private readonly ISettingService _settingService;
        /// <summary>
        /// Fills token lists by category; in this controller only the token keys are read, so the
        /// entity arguments passed to it are null.
        /// </summary>
        private readonly IDocumentPdfTokenProvider _documentPdfTokenProvider;
        /// <summary>
        /// Renders a PDF from image file paths, a prefilled MedicalDocumentModel and a
        /// PdfTemplateType; used only by the three POST test actions.
        /// </summary>
        private readonly IDocumentsGeneratorHelper _documentsGeneratorHelper;
        #endregion

        #region Ctor

        /// <summary>
        /// Stores each injected service in its matching field; the parameter order differs from the
        /// field order, but each assignment is by name.
        /// </summary>
        public DocumentPdfTemplateController(IDocumentPdfTemplateService documentPdfTemplateService,
             IQuestionnaireService questionnaireService,
             IDoctorService doctorService,
            IDownloadService downloadService,
            IPictureService pictureService,
            IPermissionService permissionService,
            ILocalizedEntityService localizedEntityService,
            ILocalizationService localizationService,
            ILanguageService languageService,
            ISettingService settingService,
            IDocumentPdfTokenProvider documentPdfTokenProvider,
            IDocumentsGeneratorHelper documentsGeneratorHelper) {
            _documentPdfTemplateService = documentPdfTemplateService;
            _questionnaireService = questionnaireService;
            _doctorService = doctorService;
            _downloadService = downloadService;
            _pictureService = pictureService;
            _permissionService = permissionService;
            _localizedEntityService = localizedEntityService;
            _localizationService = localizationService;
            _languageService = languageService;
            _settingService = settingService;
            _documentPdfTokenProvider = documentPdfTokenProvider;
            _documentsGeneratorHelper = documentsGeneratorHelper;
        }

        #endregion


        #region Utilities


        /// <summary>
        /// Get Allowed Tokens
        /// </summary>
        private string GetAllowedTokens(PdfTemplateType templateType) {
            // Builds nested HTML: an outer circle-bulleted list with one item per token category,
            // each holding a localized caption and an inner square-bulleted list. Every token key
            // is wrapped in percent signs, so a key Foo is shown as <li>%Foo%</li>, the form
            // editors type into a template.
            var allowedTokens = new StringBuilder();
            allowedTokens.AppendLine("<ul style='list-style-type: circle'>");

            //Clinic tokens
            allowedTokens.AppendLine("<li>");
            allowedTokens.AppendLine(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.ClinicTokens") + "<br/>");
            allowedTokens.AppendLine("<ul style='list-style-type: square'>");

            // Clinic tokens are gathered into this list; their values are built from the logo
            // path, but only the keys are output below.
            var tokens = new List<Token>();
            // The theme name comes from a setting and defaults to an empty string, which gives a
            // path with an empty folder segment such as templates//logo.png.
            var themeName = _settingService.GetSettingByKey("storeinformationsettings.InputForThemeStyle", "");
            var logo = Server.MapPath(String.Format("~/Themes/GrandNodeTheme/Content/templates/{0}/logo.png", themeName));
            var setting = _settingService.LoadSetting<OnlinePractitionerSettings>();
            // When no theme logo file exists on disk, the logo path from the web CommonHelper is
            // used instead; the same fallback appears in each test action.
            if (!System.IO.File.Exists(logo)) {
                logo = DependencyResolver.Current.GetService<Web.Helpers.CommonHelper>().Logo(false);
            }
            _documentPdfTokenProvider.AddClinicTokens(tokens, logo);
            foreach (Token token in tokens) {
                allowedTokens.AppendLine("<li>%" + token.Key + "%</li>");
            }
            allowedTokens.AppendLine("</ul>");
            allowedTokens.AppendLine("</li>");

            //PatientTokens Tokens
            allowedTokens.AppendLine("<li>");
            allowedTokens.AppendLine(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.PatientTokens") + "<br/>");
            allowedTokens.AppendLine("<ul style='list-style-type: square'>");
            var patientTokens = new List<Token>();
            // Passing null as the entity still yields the patient token keys, which is all this
            // list needs.
            _documentPdfTokenProvider.AddPatientTokens(patientTokens, null);
            foreach (var patientToken in patientTokens) {
                allowedTokens.AppendLine($"<li>%{patientToken.Key}%</li>");
            }
            allowedTokens.AppendLine("</ul>");
            allowedTokens.AppendLine("</li>");

            //Consultation Tokens
            allowedTokens.AppendLine("<li>");
            allowedTokens.AppendLine(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.ConsultationTokens") + "<br/>");
            allowedTokens.AppendLine("<ul style='list-style-type: square'>");
            var consultationTokens = new List<Token>();
            // Consultation token keys are requested with a null consultation, in the same way as
            // the patient tokens.
            _documentPdfTokenProvider.AddConsultationTokens(consultationTokens, null);
            foreach (var consultationToken in consultationTokens) {
                allowedTokens.AppendLine($"<li>%{consultationToken.Key}%</li>");
            }
            allowedTokens.AppendLine("</ul>");
            allowedTokens.AppendLine("</li>");

            //Specialist Tokens
            allowedTokens.AppendLine("<li>");
            allowedTokens.AppendLine(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.SpecialistTokens") + "<br/>");
            allowedTokens.AppendLine("<ul style='list-style-type: square'>");
            var specialistTokens = new List<Token>();
            // All three entity arguments are null, so only the specialist token keys are produced.
            _documentPdfTokenProvider.AddDoctorTokens(specialistTokens, null, null, null);
            foreach (var specialistToken in specialistTokens) {
                allowedTokens.AppendLine($"<li>%{specialistToken.Key}%</li>");
            }
            allowedTokens.AppendLine("</ul>");
            allowedTokens.AppendLine("</li>");

            //Medical Tokens
            var questionnaireTokens = new List<Token>();
            // The content tokens depend on templateType, so each edit page lists a different set
            // for the same helper call.
            _documentPdfTokenProvider.AddQuestionnaireContentTokens(questionnaireTokens, null, templateType);
            // For a proforma invoice the invoice tokens go into the same list, so they share one
            // caption with the content tokens.
            if (templateType == PdfTemplateType.ProformaInvoice) {
                _documentPdfTokenProvider.AddProformaInvoiceTokens(questionnaireTokens);
            }

            // The whole category item is skipped when no content or invoice tokens were produced,
            // so no caption appears without tokens.
            if (questionnaireTokens.Any()) {
                allowedTokens.AppendLine("<li>");
                // The switch has no default branch; for a template type other than these three,
                // the item opens with no caption line.
                switch (templateType) {
                    case PdfTemplateType.MedicalReport:
                        allowedTokens.AppendLine(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.MedicalReportTokens") + "<br/>");
                        break;
                    case PdfTemplateType.MedicalDocument:
                        allowedTokens.AppendLine(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.MedicalDocumentTokens") + "<br/>");
                        break;
                    case PdfTemplateType.ProformaInvoice:
                        allowedTokens.AppendLine(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.ProformaInvoiceTokens") + "<br/>");
                        break;
                }
                allowedTokens.AppendLine("<ul style='list-style-type: square'>");
                foreach (var questionnaireToken in questionnaireTokens) {
                    allowedTokens.AppendLine($"<li>%{questionnaireToken.Key}%</li>");
                }

                allowedTokens.AppendLine("</ul>");
                allowedTokens.AppendLine("</li>");
            }

            // Closes the outer list; the result is an HTML fragment assigned to the model's
            // AllowedTokens by the edit actions.
            allowedTokens.AppendLine("</ul>");

            return allowedTokens.ToString();
        }

        /// <summary>
        /// Writes each locale's Header, Body and Footer as localized values of the entity for that
        /// locale's LanguageId. It runs after the entity itself is updated; an empty Locales
        /// collection saves nothing.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocales(DocumentPdfTemplate dt,
            DocumentPdfTemplateModel model) {
            foreach (var local in model.Locales) {
                _localizedEntityService.SaveLocalizedValue(dt,
                    x => x.Header,
                    local.Header,
                    local.LanguageId);

                _localizedEntityService.SaveLocalizedValue(dt,
                    x => x.Body,
                    local.Body,
                    local.LanguageId);

                _localizedEntityService.SaveLocalizedValue(dt,
                    x => x.Footer,
                    local.Footer,
                    local.LanguageId);
            }
        }

        #endregion


        #region Methods





        /// <summary>
        /// Entry point for the medical report template, checked against ManagePDFTemplates. The
        /// template is found by its system name rather than by id, and the browser is redirected to
        /// Edit with that id; when no template has the name, the user goes to the home page.
        /// </summary>
        public ActionResult Index() {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManagePDFTemplates))
                return AccessDeniedView();

            var medicalDocTemplate = _documentPdfTemplateService.GetDocumentPdfTemplateByName("MedicalReport.Template");

            if (medicalDocTemplate == null)
                return RedirectToAction("Index", "Home");

            return RedirectToAction("Edit", new { id = medicalDocTemplate.Id });
        }

        /// <summary>
        /// Loads the template by id, maps it to the edit model and attaches the medical report
        /// token list. AddLocales adds one locale entry per language and fills it through the
        /// callback with that language's stored Header, Body and Footer.
        /// </summary>
        public ActionResult Edit(int id) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManagePDFTemplates))
                return AccessDeniedView();

            var pdfTemplate = _documentPdfTemplateService.GetDocumentPdfTemplateById(id);
            if (pdfTemplate == null)
                return RedirectToAction("Index", "Home");

            var model = pdfTemplate.ToModel();
            model.AllowedTokens = GetAllowedTokens(PdfTemplateType.MedicalReport);

            AddLocales(_languageService, model.Locales, (locale, languageId) => {
                locale.Header = pdfTemplate.GetLocalized(x => x.Header, languageId, false, false);
                locale.Body = pdfTemplate.GetLocalized(x => x.Body, languageId, false, false);
                locale.Footer = pdfTemplate.GetLocalized(x => x.Footer, languageId, false, false);
            });

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult Edit(DocumentPdfTemplateModel model, bool continueEditing) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManagePDFTemplates))
                return AccessDeniedView();

            // The entity is reloaded from storage by the posted id, so an id with no matching
            // template goes to the home page rather than creating a record.
            var dt = _documentPdfTemplateService.GetDocumentPdfTemplateById(model.Id);
            if (dt == null)
                return RedirectToAction("Index", "Home");

            if (ModelState.IsValid) {
                // ToEntity maps the posted values onto the loaded entity, and the timestamp is set
                // before UpdateDocumentPdfTemplate persists it.
                dt = model.ToEntity(dt);
                dt.LastUpdatedOnUtc = DateTime.UtcNow;
                _documentPdfTemplateService.UpdateDocumentPdfTemplate(dt);

                //locales
                UpdateLocales(dt, model);

                // After saving, a redirect (not a view) returns the browser to the GET edit page
                // with a success message.
                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.Updated"));
                return RedirectToAction("Edit", new { id = dt.Id });
            }

            //If we got this far, something failed, redisplay form
            model.AllowedTokens = GetAllowedTokens(PdfTemplateType.MedicalReport);
            return View(model);
        }


        /// <summary>
        /// Shows the preview form for a template; languageId defaults to 0 when the query string
        /// omits it. A missing template sends the user to the home page.
        /// </summary>
        public ActionResult TestTemplate(int id, int languageId = 0) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManagePDFTemplates))
                return AccessDeniedView();

            var dt = _documentPdfTemplateService.GetDocumentPdfTemplateById(id);
            if (dt == null)
                return RedirectToAction("Index", "Home");

            var model = new TestDocumentPdfTemplateModel {
                Id = dt.Id,
                LanguageId = languageId
            };

            return View(model);
        }

        /// <summary>
        /// ActionName maps this overload to the same TestTemplate URL, and FormValueRequired limits
        /// it to forms posting the preview-test button.
        /// </summary>
        [HttpPost, ActionName("TestTemplate")]
        [FormValueRequired("preview-test")]
        public ActionResult TestTemplate(TestDocumentPdfTemplateModel model) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManagePDFTemplates))
                return AccessDeniedView();

            var dt = _documentPdfTemplateService.GetDocumentPdfTemplateById(model.Id);

            // The consultation gives the patient and the specialist whose images go into the
            // preview.
            var consultation = _doctorService.GetConsultationById(model.ConsultationId);
            // The questionnaire is only used in the check below, as proof that the posted
            // QuestionnaireTemplateId exists.
            var questionnaire = _questionnaireService.GetQuestionnaireById(model.QuestionnaireTemplateId);


            // If the template, consultation or questionnaire is missing, an error message is
            // queued and the user returns to the GET form with the same template id and language.
            if (dt == null || consultation == null || questionnaire == null) {
                ErrorNotification(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.Test.Error"));
                return RedirectToAction("TestTemplate", new { id = model.Id, languageId = model.LanguageId });
            }

            var themeName = _settingService.GetSettingByKey("storeinformationsettings.InputForThemeStyle", "");

            var logo = Server.MapPath(String.Format("~/Themes/GrandNodeTheme/Content/templates/{0}/logo.png", themeName));
            if (!System.IO.File.Exists(logo)) {
                logo = DependencyResolver.Current.GetService<Web.Helpers.CommonHelper>().Logo(false);
            }

            var onlineNutritionist = consultation.OnlineNutritionist;
            // With a positive signature picture id, the last '/' segment of the picture URL is
            // mapped under the Thumbs folder to a physical path; a URL ending in /img/sig.png
            // yields .../Content/Images/Thumbs/sig.png. Otherwise the path is an empty string.
            var signature = onlineNutritionist.SignaturePictureId > 0
                ? Server.MapPath("/Content/Images/Thumbs/" + _pictureService.GetPictureUrl(onlineNutritionist.SignaturePictureId.GetValueOrDefault()).ToString()
                                                                                     .Split('/').Last())
                : "";
            // The specialist photo path is built the same way from PictureId, with an empty string
            // when there is none.
            var doctorImage = onlineNutritionist.PictureId > 0
                ? Server.MapPath("/Content/Images/Thumbs/" + _pictureService.GetPictureUrl(onlineNutritionist.PictureId.GetValueOrDefault()).ToString()
                                                                                     .Split('/').Last())
                : "";

            // Sample input for the generator: patient and specialist from the consultation, an
            // empty answer list, and the questionnaire template chosen on the form.
            var prefill = new MedicalDocumentModel {
                PatientId = consultation.CustomerId,
                ConsultationId = model.ConsultationId,
                FromDoctorId = onlineNutritionist.Id,
                MedicalReportAnswers = new List<Core.Domain.Questionnaire.QuestionnaireResponseDetail>(),
                QuestionnaireTemplateId = model.QuestionnaireTemplateId

            };

            // Renders the medical report PDF from the image paths and prefill.
            var content = _documentsGeneratorHelper.GeneratePdfByDocumentType(logo, signature, doctorImage, prefill, PdfTemplateType.MedicalReport);

            // The PDF bytes are kept inside the Download record (UseDownloadUrl is false), under a
            // fresh GUID by which the file is later found.
            var download = new Download {
                DownloadGuid = Guid.NewGuid(),
                UseDownloadUrl = false,
                DownloadUrl = "",
                DownloadBinary = content,
                ContentType = "application/pdf",
                Filename = "MedicalReportTemplate",
                Extension = "pdf",
                IsNew = true
            };
            // The download is stored before ModelState is checked, so it is saved even when the
            // request then goes to the home page.
            _downloadService.InsertDownload(download);

            // When the model is valid, TempData is cleared and the browser goes to the Customer
            // controller's OpenFileInNewTab with the download GUID and file name; otherwise it
            // goes to the home page.
            if (ModelState.IsValid) {
                TempData.Clear();
                return RedirectToAction(actionName: "OpenFileInNewTab", controllerName: "Customer", routeValues: new { fileDownloadUrl = "", downloadId = download.DownloadGuid, name = download.Filename });
            }

            return RedirectToAction("Index", "Home");
        }


        /// <summary>
        /// Entry point for the medical document template, checked against ManageMedicalDocTemplate;
        /// it finds the template by its system name and redirects to EditMedicalDocTemplate, or to
        /// the home page when none exists.
        /// </summary>
        public ActionResult MedicalDocumentsTemplate() {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageMedicalDocTemplate))
                return AccessDeniedView();

            var medicalDocTemplate = _documentPdfTemplateService.GetDocumentPdfTemplateByName("MedicalDocument.Template");

            if (medicalDocTemplate == null)
                return RedirectToAction("Index", "Home");

            return RedirectToAction("EditMedicalDocTemplate", new { id = medicalDocTemplate.Id });
        }

        /// <summary>
        /// Same flow as Edit, but under the medical document permission and with the
        /// MedicalDocument token list, which comes from the same helper with a different template
        /// type.
        /// </summary>
        public ActionResult EditMedicalDocTemplate(int id) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageMedicalDocTemplate))
                return AccessDeniedView();

            var pdfTemplate = _documentPdfTemplateService.GetDocumentPdfTemplateById(id);
            if (pdfTemplate == null)
                return RedirectToAction("Index", "Home");

            var model = pdfTemplate.ToModel();
            model.AllowedTokens = GetAllowedTokens(PdfTemplateType.MedicalDocument);

            AddLocales(_languageService, model.Locales, (locale, languageId) => {
                locale.Header = pdfTemplate.GetLocalized(x => x.Header, languageId, false, false);
                locale.Body = pdfTemplate.GetLocalized(x => x.Body, languageId, false, false);
                locale.Footer = pdfTemplate.GetLocalized(x => x.Footer, languageId, false, false);
            });

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditMedicalDocTemplate(DocumentPdfTemplateModel model, bool continueEditing) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageMedicalDocTemplate))
                return AccessDeniedView();

            var dt = _documentPdfTemplateService.GetDocumentPdfTemplateById(model.Id);
            if (dt == null)
                return RedirectToAction("Index", "Home");

            if (ModelState.IsValid) {
                dt = model.ToEntity(dt);
                dt.LastUpdatedOnUtc = DateTime.UtcNow;
                _documentPdfTemplateService.UpdateDocumentPdfTemplate(dt);

                //locales
                UpdateLocales(dt, model);

                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.Updated"));
                return RedirectToAction("EditMedicalDocTemplate", new { id = dt.Id });
            }

            //If we got this far, something failed, redisplay form
            model.AllowedTokens = GetAllowedTokens(PdfTemplateType.MedicalDocument);
            return View(model);
        }


        /// <summary>
        /// Preview form for the medical document template, under the medical document permission;
        /// languageId defaults to 0.
        /// </summary>
        public ActionResult TestMedicalDocumentTemplate(int id, int languageId = 0) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageMedicalDocTemplate))
                return AccessDeniedView();

            var dt = _documentPdfTemplateService.GetDocumentPdfTemplateById(id);
            if (dt == null)
                return RedirectToAction("Index", "Home");

            var model = new TestDocumentPdfTemplateModel {
                Id = dt.Id,
                LanguageId = languageId
            };

            return View(model);
        }

        /// <summary>
        /// Bound to the TestMedicalDocumentTemplate URL and, through FormValueRequired, only to
        /// posts carrying preview-test.
        /// </summary>
        [HttpPost, ActionName("TestMedicalDocumentTemplate")]
        [FormValueRequired("preview-test")]
        public ActionResult TestMedicalDocumentTemplate(TestDocumentPdfTemplateModel model) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageMedicalDocTemplate))
                return AccessDeniedView();

            var dt = _documentPdfTemplateService.GetDocumentPdfTemplateById(model.Id);
            var consultation = _doctorService.GetConsultationById(model.ConsultationId);
            // The questionnaire id comes from MedicalDocumentQuestionnaireId here, not
            // QuestionnaireTemplateId as in the medical report test.
            var questionnaire = _questionnaireService.GetQuestionnaireById(model.MedicalDocumentQuestionnaireId);


            // Any missing record queues an error and returns to the medical document preview form
            // with the id and language kept.
            if (dt == null || consultation == null || questionnaire == null) {
                ErrorNotification(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.Test.Error"));
                return RedirectToAction("TestMedicalDocumentTemplate", new { id = model.Id, languageId = model.LanguageId });
            }

            var themeName = _settingService.GetSettingByKey("storeinformationsettings.InputForThemeStyle", "");

            var logo = Server.MapPath(string.Format("~/Themes/GrandNodeTheme/Content/templates/{0}/logo.png", themeName));
            if (!System.IO.File.Exists(logo)) {
                logo = DependencyResolver.Current.GetService<Web.Helpers.CommonHelper>().Logo(false);
            }

            var onlineNutritionist = consultation.OnlineNutritionist;
            // Signature and photo paths follow the same rule as in TestTemplate: last URL segment
            // under Thumbs, or an empty string when the picture id is not positive.
            var signature = onlineNutritionist.SignaturePictureId > 0
                ? Server.MapPath("/Content/Images/Thumbs/" + _pictureService.GetPictureUrl(onlineNutritionist.SignaturePictureId.GetValueOrDefault()).ToString()
                                                                                     .Split('/').Last())
                : "";
            var doctorImage = onlineNutritionist.PictureId > 0
                ? Server.MapPath("/Content/Images/Thumbs/" + _pictureService.GetPictureUrl(onlineNutritionist.PictureId.GetValueOrDefault()).ToString()
                                                                                     .Split('/').Last())
                : "";

            // The prefill matches the medical report test except that the questionnaire template
            // is the medical document questionnaire from the form.
            var prefill = new MedicalDocumentModel {
                PatientId = consultation.CustomerId,
                ConsultationId = model.ConsultationId,
                FromDoctorId = onlineNutritionist.Id,
                MedicalReportAnswers = new List<Core.Domain.Questionnaire.QuestionnaireResponseDetail>(),
                QuestionnaireTemplateId = model.MedicalDocumentQuestionnaireId

            };

            // Rendered with the MedicalDocument type, so the helper uses that template kind.
            var content = _documentsGeneratorHelper.GeneratePdfByDocumentType(logo, signature, doctorImage, prefill, PdfTemplateType.MedicalDocument);

            var download = new Download {
                DownloadGuid = Guid.NewGuid(),
                UseDownloadUrl = false,
                DownloadUrl = "",
                DownloadBinary = content,
                ContentType = "application/pdf",
                Filename = "MedicalDocumentTemplate",
                Extension = "pdf",
                IsNew = true
            };
            // Stored before the ModelState check, as in the medical report test.
            _downloadService.InsertDownload(download);

            if (ModelState.IsValid) {
                TempData.Clear();
                return RedirectToAction(actionName: "OpenFileInNewTab", controllerName: "Customer", routeValues: new { fileDownloadUrl = "", downloadId = download.DownloadGuid, name = download.Filename });
            }

            return RedirectToAction("Index", "Home");
        }


        /// <summary>
        /// Proforma Invoice Methods
        /// </summary>
        public ActionResult ProformaInvoiceTemplate() {
            // Checked against ManageProformaInvoiceTemplate; the template is found by its system
            // name and the user is redirected to its edit page, or to the home page.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageProformaInvoiceTemplate))
                return AccessDeniedView();

            var medicalDocTemplate = _documentPdfTemplateService.GetDocumentPdfTemplateByName("ProformaInvoice.Template");

            if (medicalDocTemplate == null)
                return RedirectToAction("Index", "Home");

            return RedirectToAction("EditProformaInvoiceTemplate", new { id = medicalDocTemplate.Id });
        }

        /// <summary>
        /// Edit page for the proforma invoice template; its token list includes the invoice tokens
        /// added in GetAllowedTokens.
        /// </summary>
        public ActionResult EditProformaInvoiceTemplate(int id) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageProformaInvoiceTemplate))
                return AccessDeniedView();

            var pdfTemplate = _documentPdfTemplateService.GetDocumentPdfTemplateById(id);
            if (pdfTemplate == null)
                return RedirectToAction("Index", "Home");

            var model = pdfTemplate.ToModel();
            model.AllowedTokens = GetAllowedTokens(PdfTemplateType.ProformaInvoice);

            AddLocales(_languageService, model.Locales, (locale, languageId) => {
                locale.Header = pdfTemplate.GetLocalized(x => x.Header, languageId, false, false);
                locale.Body = pdfTemplate.GetLocalized(x => x.Body, languageId, false, false);
                locale.Footer = pdfTemplate.GetLocalized(x => x.Footer, languageId, false, false);
            });

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditProformaInvoiceTemplate(DocumentPdfTemplateModel model, bool continueEditing) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageProformaInvoiceTemplate))
                return AccessDeniedView();

            var dt = _documentPdfTemplateService.GetDocumentPdfTemplateById(model.Id);
            if (dt == null)
                return RedirectToAction("Index", "Home");

            if (ModelState.IsValid) {
                dt = model.ToEntity(dt);
                dt.LastUpdatedOnUtc = DateTime.UtcNow;
                _documentPdfTemplateService.UpdateDocumentPdfTemplate(dt);

                //locales
                UpdateLocales(dt, model);

                SuccessNotification(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.Updated"));
                return RedirectToAction("EditProformaInvoiceTemplate", new { id = dt.Id });
            }

            //If we got this far, something failed, redisplay form
            model.AllowedTokens = GetAllowedTokens(PdfTemplateType.ProformaInvoice);
            return View(model);
        }


        /// <summary>
        /// Preview form for the proforma invoice template; languageId defaults to 0.
        /// </summary>
        public ActionResult TestProformaInvoiceTemplate(int id, int languageId = 0) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageProformaInvoiceTemplate))
                return AccessDeniedView();

            var dt = _documentPdfTemplateService.GetDocumentPdfTemplateById(id);
            if (dt == null)
                return RedirectToAction("Index", "Home");

            var model = new TestDocumentPdfTemplateModel {
                Id = dt.Id,
                LanguageId = languageId
            };

            return View(model);
        }

        [HttpPost, ActionName("TestProformaInvoiceTemplate")]
        [FormValueRequired("preview-test")]
        public ActionResult TestProformaInvoiceTemplate(TestDocumentPdfTemplateModel model) {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageProformaInvoiceTemplate))
                return AccessDeniedView();

            var dt = _documentPdfTemplateService.GetDocumentPdfTemplateById(model.Id);
            // Unlike the other two tests, no questionnaire is looked up, so only the template and
            // the consultation have to exist.
            var consultation = _doctorService.GetConsultationById(model.ConsultationId);

            // If either record is missing, an error is queued and the user returns to the proforma
            // preview form.
            if (dt == null || consultation == null) {
                ErrorNotification(_localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplates.Test.Error"));
                return RedirectToAction("TestProformaInvoiceTemplate", new { id = model.Id, languageId = model.LanguageId });
            }

            var themeName = _settingService.GetSettingByKey("storeinformationsettings.InputForThemeStyle", "");

            var logo = Server.MapPath(string.Format("~/Themes/GrandNodeTheme/Content/templates/{0}/logo.png", themeName));
            if (!System.IO.File.Exists(logo)) {
                logo = DependencyResolver.Current.GetService<Web.Helpers.CommonHelper>().Logo(false);
            }

            var onlineNutritionist = consultation.OnlineNutritionist;
            // Signature and photo paths are built as in the other tests, from the consultation's
            // specialist.
            var signature = onlineNutritionist.SignaturePictureId > 0
                ? Server.MapPath("/Content/Images/Thumbs/" + _pictureService.GetPictureUrl(onlineNutritionist.SignaturePictureId.GetValueOrDefault()).ToString()
                                                                                     .Split('/').Last())
                : "";
            var doctorImage = onlineNutritionist.PictureId > 0
                ? Server.MapPath("/Content/Images/Thumbs/" + _pictureService.GetPictureUrl(onlineNutritionist.PictureId.GetValueOrDefault()).ToString()
                                                                                     .Split('/').Last())
                : "";

            // The patient is the person who created the consultation's appointment when there is
            // one; otherwise it is the consultation's customer. No answer list or questionnaire id
            // is set for the invoice.
            var prefill = new MedicalDocumentModel {
                PatientId = consultation.DoctorAppointment != null
                    ? consultation.DoctorAppointment.CreatedByPersonId
                    : consultation.CustomerId,
                ConsultationId = model.ConsultationId,
                FromDoctorId = onlineNutritionist.Id,
            };

            // Rendered with the ProformaInvoice type.
            var content = _documentsGeneratorHelper.GeneratePdfByDocumentType(logo, signature, doctorImage, prefill, PdfTemplateType.ProformaInvoice);

            var download = new Download {
                DownloadGuid = Guid.NewGuid(),
                UseDownloadUrl = false,
                DownloadUrl = "",
                DownloadBinary = content,
                ContentType = "application/pdf",
                Filename = "ProformaInvoiceTemplate",
                Extension = "pdf",
                IsNew = true
            };
            // Stored as a download before the ModelState check, as in the other tests.
            _downloadService.InsertDownload(download);

            // When valid, the PDF opens through the Customer controller's OpenFileInNewTab by its
            // GUID; otherwise the user goes to the home page.
            if (ModelState.IsValid) {
                TempData.Clear();
                return RedirectToAction(actionName: "OpenFileInNewTab", controllerName: "Customer", routeValues: new { fileDownloadUrl = "", downloadId = download.DownloadGuid, name = download.Filename });
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}

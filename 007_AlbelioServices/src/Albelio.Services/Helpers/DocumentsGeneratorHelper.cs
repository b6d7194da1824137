/*
 * Builds PDF files for medical documents and consent forms and returns them as byte arrays.
 * GenerateMedicalDocument picks a generator from the document type. Most letter, prescription,
 * report and recommendation types fill a PDF form template through IPdfService. The treatment
 * schedule is built as an HTML string and turned into a PDF by ConvertStringToBytePdf. The report
 * and proforma types render HTML templates loaded by name, replace their tokens, and lay out a
 * header and footer with BuildDocWithHeaderAndFooter. Clinic settings and the theme template
 * folder are read once in the constructor and shared by the form-filling generators; the consent
 * forms build their own HTML and convert it inline.
 */
using Autofac;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;
using iTextSharp.tool.xml;
using Newtonsoft.Json;
using Albelio.Core;
using Albelio.Core.Configuration;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Data.Models;
using Albelio.Data.Models.CustomerConsent;
using Albelio.Data.Models.MedicalDocumentsTemplatesModels;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Doctors;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Questionnaire;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Implements IDocumentsGeneratorHelper. All fields are readonly and set in the constructor, so
    /// each generator call reads patient, practitioner and consultation data afresh and keeps no
    /// state between calls.
    /// </summary>
    public class DocumentsGeneratorHelper:IDocumentsGeneratorHelper
    {
        /// <summary>
        /// Injected services. Each generator uses only a subset of them, and none is replaced after
        /// construction.
        /// </summary>
        private readonly ICustomerService _customerService;
        private readonly IWorkContext _workContext;
        private readonly IOnlineNutritionistService _onlineNutritionistService;
        private readonly ISettingService _settingService;
        private readonly ILocalizationService _localizationService;
        private readonly IPdfService _pdfService;
        private readonly IStateProvinceService _stateProvinceService;
        private readonly IDoctorService _doctorService;
        private readonly OnlinePractitionerSettings _onlinePractitionerSettings;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly IDocumentPdfTemplateService _documentPdfTemplateService;
        private readonly IDocumentPdfTokenProvider _documentPdfTokenProvider;
        private readonly ITokenizer _tokenizer;
        private readonly IQuestionnaireService _questionnaireService;
        /// <summary>
        /// Clinic contact values read once from settings in the constructor. They are copied into
        /// every form-template model as ClinicName, ClinicAddress, ClinicEmail, ClinicPhoneNumber
        /// and ClinicWebsite, so a setting changed later is not seen by this instance.
        /// </summary>
        private readonly string OwnerPhone;
        private readonly string OwnerEmail;
        private readonly string SiteUrl;
        private readonly string OwnerName;
        private readonly string OwnerAddress;
        /// <summary>
        /// Theme subfolder searched first for PDF form templates. It is set to Standard when the
        /// setting is unset, and each form generator also falls back to the Standard folder when
        /// the file is absent.
        /// </summary>
        private readonly string PlatformFile;
        /// <summary>
        /// Stores the services and captures the clinic settings. GenerateDocumentHeader and the
        /// consent forms read the same owner keys again on every call instead of using these
        /// fields.
        /// </summary>
        public DocumentsGeneratorHelper(ICustomerService customerService,
            IWorkContext workContext,
            IOnlineNutritionistService onlineNutritionistService,
            ISettingService settingService,
            ILocalizationService localizationService,
            IPdfService pdfService,
            IStateProvinceService stateProvinceService,
            IDoctorService doctorService,
            OnlinePractitionerSettings onlinePractitionerSettings,
            IDateTimeHelper dateTimeHelper,
            IDocumentPdfTemplateService documentPdfTemplateService,
            IDocumentPdfTokenProvider documentPdfTokenProvider,
            ITokenizer tokenizer,
            IQuestionnaireService questionnaireService)
        {
            _customerService = customerService;
            _workContext = workContext;
            _onlineNutritionistService = onlineNutritionistService;
            _settingService = settingService;
            _localizationService = localizationService;
            _pdfService = pdfService;
            _stateProvinceService = stateProvinceService;
            _doctorService = doctorService;
            _onlinePractitionerSettings = onlinePractitionerSettings;
            _dateTimeHelper = dateTimeHelper;
            _documentPdfTemplateService = documentPdfTemplateService;
            _documentPdfTokenProvider = documentPdfTokenProvider;
            _tokenizer = tokenizer;
            _questionnaireService = questionnaireService;
            // Each lookup passes null as the fallback value, so any of these fields can be null
            // and is handed to the templates that way.
            OwnerPhone = _settingService.GetSettingByKey("generalsettings.owner.contact.phonenumber", (string)null);
            OwnerEmail = _settingService.GetSettingByKey("generalsettings.owner.email", (string)null);
            SiteUrl = _settingService.GetSettingByKey("generalsettings.owner.site", (string)null);
            OwnerName = _settingService.GetSettingByKey("generalsettings.owner.name", (string)null);
            OwnerAddress = _settingService.GetSettingByKey("generalsettings.owner.address", (string)null);
            PlatformFile = _settingService.GetSettingByKey("storeinformationsettings.InputForThemeStyle", (string)null);
            // Null and empty both count as unset, and the folder then resolves to Standard, the
            // same folder every generator uses as its fallback.
            if (string.IsNullOrEmpty(PlatformFile))
            {
                PlatformFile = "Standard";
            }
        }
        /// <summary>
        /// Renders an HTML string into an A4 PDF and returns the finished file bytes. It uses
        /// iTextSharp's HTMLWorker with a left and right margin of 50 points and a top and bottom
        /// margin of 20 points.
        /// </summary>
        public byte[] ConvertStringToBytePdf(string s)
        {
            StringReader sr = new StringReader(s);
            Document pdfDoc = new Document(PageSize.A4, 50f, 50f, 20f, 20f);
            // The parser uses pdfDoc as its listener and writes straight into it. For that reason
            // the writer must be attached and the document opened before Parse is called.
            HTMLWorker htmlparser = new HTMLWorker((IDocListener)pdfDoc);
            MemoryStream memoryStream = new MemoryStream();
            // Binds the document to the memory stream. Without this step, Open and Parse would not
            // write any PDF bytes to memoryStream.
            PdfWriter.GetInstance(pdfDoc, (Stream)memoryStream);
            pdfDoc.Open();
            htmlparser.Parse((TextReader)sr);
            // Closing the document writes the remaining content and the file trailer, so ToArray
            // must come after Close to get a complete PDF. MemoryStream.ToArray still returns the
            // data after the stream is closed.
            pdfDoc.Close();
            byte[] bytes = memoryStream.ToArray();
            memoryStream.Close();
            return bytes;
        }
        /// <summary>
        /// Picks the generator that matches documentType. error is written only on the Treatment
        /// path. A null return with a non-empty error means that validation rejected the treatment
        /// list.
        /// </summary>
        public virtual byte[] GenerateMedicalDocument(MedicalDocumentTypeName documentType, string logopath, string signature, string profilePicture, MedicalDocumentModel medicalDocumentModel, ref string error)
        {
            // Holds HTML only for the Treatment case. Every other listed case returns from inside
            // the switch with bytes already produced.
            string readyReceipt = null;
            switch (documentType)
            {
                case MedicalDocumentTypeName.Letter:
                    return this.GenerateInternalMedicalLetter(logopath, signature, medicalDocumentModel);
                case MedicalDocumentTypeName.PersonalMedicalDocument:
                    return this.GenerateMedicalLetter(logopath, signature, medicalDocumentModel);
                case MedicalDocumentTypeName.MedicalPrescription:
                    return this.GenerateMedicalRecipe(logopath, signature, medicalDocumentModel);
                case MedicalDocumentTypeName.MedicalReport:
                    return this.GenerateMedicalConclusions(logopath, signature, medicalDocumentModel);
                case MedicalDocumentTypeName.MedicalRecommendationsConclusions:
                    return this.GenerateMedicalRecommendationsConclusions(logopath, signature, medicalDocumentModel);
                case MedicalDocumentTypeName.MedicalRecommendations:
                    return this.GenerateMedicalRecommendations(logopath, signature, medicalDocumentModel);
                case MedicalDocumentTypeName.Treatment:
                    // A ref variable may be passed as out, so GenerateMedicalTreatment overwrites
                    // the caller's error each time. On success this clears any stale message to an
                    // empty string.
                    readyReceipt = this.GenerateMedicalTreatment(logopath, signature, medicalDocumentModel, out error);
                    // When validation fails, GenerateMedicalTreatment returns an empty string
                    // together with a localized message. The method returns null here instead of
                    // converting empty HTML.
                    if (!string.IsNullOrWhiteSpace(error))
                        return null;
                    break;
                case MedicalDocumentTypeName.MedicalDocument:
                    // MedicalDocument and ProformaInvoice both use the token-based templates. Only
                    // the PdfTemplateType differs, and it selects the template name and whether
                    // proforma invoice tokens are added.
                    return this.GeneratePdfByDocumentType(logopath, signature, profilePicture, medicalDocumentModel, PdfTemplateType.Report);
                case MedicalDocumentTypeName.ProformaInvoice:
                    return this.GeneratePdfByDocumentType(logopath, signature, profilePicture, medicalDocumentModel, PdfTemplateType.Proforma);
            }
            // Reached by the Treatment case after validation has passed. It converts the built
            // HTML schedule into PDF bytes.
            return this.ConvertStringToBytePdf(readyReceipt);
        }

        /// <summary>
        /// Builds the HTML contact block placed at the top of the treatment schedule and of both
        /// consent forms. It lists name, address, email, phone and site, in that order, each in a
        /// bold span, reading the settings fresh on every call.
        /// </summary>
        public string GenerateDocumentHeader()
        {
            string phone = _settingService.GetSettingByKey("generalsettings.owner.contact.phonenumber", (string)null);
            string email = _settingService.GetSettingByKey("generalsettings.owner.email", (string)null);
            string site = _settingService.GetSettingByKey("generalsettings.owner.site", (string)null);
            string name = _settingService.GetSettingByKey("generalsettings.owner.name", (string)null);
            string address = _settingService.GetSettingByKey("generalsettings.owner.address", (string)null);
            StringBuilder stringBuilder = new StringBuilder();
            // Only null values are skipped. A setting stored as an empty string still produces an
            // empty bold span followed by a line break.
            if (name != null)
            {
                // The value is concatenated into the markup before string.Format runs, and Format
                // gets no arguments. The setting text therefore ends up in the block as raw HTML.
                stringBuilder.AppendLine(string.Format("<span style=\"font-weight:bold;\">" + name + "</span><br/>"));
            }
            if (address != null)
            {
                stringBuilder.AppendLine(string.Format("<span style=\"font-weight:bold;\">" + address + "</span><br/>"));
            }
            if (email != null)
            {
                stringBuilder.AppendLine(string.Format("<span style=\"font-weight:bold;\">" + email + "</span><br/>"));
            }
            if (phone != null)
            {
                stringBuilder.AppendLine(string.Format("<span style=\"font-weight:bold;\">" + phone + "</span><br/>"));
            }
            // The site line comes last and has no trailing br, so the block ends on the site
            // itself when the site is set.
            if (site != null)
            {
                stringBuilder.AppendLine(string.Format("<span style=\"font-weight:bold;\">" + site + "</span>"));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Fills the internal medical letter PDF form. It combines localized labels, clinic
        /// settings, the patient looked up by PatientId and the practitioner linked to the current
        /// work-context customer, then passes the model, logo and signature to FillPdfTemplate.
        /// </summary>
        public virtual byte[] GenerateInternalMedicalLetter(string logopath, string signature, MedicalDocumentModel medicalDocumentModel)
        {
            // The patient and practitioner results are used below without null checks. So both the
            // patient record and a practitioner record for the current customer must exist.
            var patient = _customerService.GetCustomerById(medicalDocumentModel.PatientId);
            var practitioner = _onlineNutritionistService.GetOnlineNutritionistByCustomerId(_workContext.CurrentCustomer.Id);
            // Read as a nullable DateTime attribute. A missing birth date becomes an empty string;
            // otherwise it is formatted as dd.MM.yyyy.
            var dateOfBirth = patient.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth);

            // Labels come from localization resources, so the printed text follows the current
            // language. ConsultationDate is today's date in user time when there is no
            // ConsultationId; otherwise it is the linked appointment's date, or null when the
            // consultation or its appointment is missing.
            var template = new MedicalLetterTemplateModel()
            {
                ClinicName = OwnerName,
                ClinicAddress = OwnerAddress,
                ClinicEmail = OwnerEmail,
                ClinicPhoneNumber = OwnerPhone,
                ClinicWebsite = SiteUrl,
                DocumentTitle = _localizationService.GetResource("MedicalLetter.Template.Title"),
                PatientDiagnosticLabel = _localizationService.GetResource("MedicalLetter.Template.PatientDiagnostic.Label"),
                PractitionerNameLabel = _localizationService.GetResource("MedicalLetter.Template.PractitionerName.Label"),
                DocumentDateLabel = _localizationService.GetResource("MedicalLetter.Template.DocumentDate.Label"),
                PatientFullNameLabel = _localizationService.GetResource("MedicalLetter.Template.PatientFullName.Label"),
                PatientBirthDateLabel = _localizationService.GetResource("MedicalLetter.Template.PatientBirthDate.Label"),
                PatientCityLabel = _localizationService.GetResource("MedicalLetter.Template.PatientCity.Label"),
                PatientIdLabel = _localizationService.GetResource("MedicalLetter.Template.PatientId.Label"),
                ObservationsLabel = _localizationService.GetResource("MedicalLetter.Template.Observations.Label"),
                SignatureLabel = _localizationService.GetResource("MedicalLetter.Template.Signature.Label"),
                PatientFullName = patient.FullName,
                PatientBirthDate = dateOfBirth.HasValue ? dateOfBirth.Value.ToString("dd.MM.yyyy") : "",
                PatientCity = patient.GetAttribute<string>(SystemCustomerAttributeNames.City) ?? "",
                PatientId = patient.Id.ToString(),
                PatientDiagnostic = medicalDocumentModel.Diagnosis,
                Observations = medicalDocumentModel.LetterContent,
                PractitionerName = practitioner.FullName,
                DocumentDate = _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture),
                ConsultationDate = medicalDocumentModel.ConsultationId == null ? _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : _doctorService.GetConsultationById(medicalDocumentModel.ConsultationId.Value)?.DoctorAppointment?.AppointmentDate.ToString("dd.MM.yyyy")
            };

            // Looks up the template in three steps: the theme folder's MedicalLetterInternal.pdf,
            // then Standard/MedicalInternalLetter.pdf, then Standard/MedicalLetter.pdf. The first
            // two file names differ in word order, so each must match exactly. MapPath goes
            // through HttpContext.Current, so the call needs an active ASP.NET request.
            var templatePath = HttpContext.Current.Server.MapPath(string.Format("/Themes/GrandNodeTheme/Content/templates/{0}/MedicalLetterInternal.pdf", PlatformFile));
            if (!File.Exists(templatePath))
            {
                templatePath = HttpContext.Current.Server.MapPath($"/Themes/GrandNodeTheme/Content/templates/Standard/MedicalInternalLetter.pdf");
            }
            // Checked again because the Standard internal-letter file may also be missing. If the
            // last candidate is absent too, its path is still passed on as it is.
            if (!File.Exists(templatePath))
            {
                templatePath = HttpContext.Current.Server.MapPath($"/Themes/GrandNodeTheme/Content/templates/Standard/MedicalLetter.pdf");
            }

            // FillPdfTemplate receives the filled model, the resolved file path and the logo and
            // signature paths, and its bytes are returned unchanged.
            return _pdfService.FillPdfTemplate(template, templatePath, logopath, signature);
        }

        /// <summary>
        /// Same flow as the internal letter, with two differences. It adds the InAttentionOf and
        /// RegardingThePatient labels, and it looks up the template in two steps: the theme's
        /// MedicalLetter.pdf, then the Standard one.
        /// </summary>
        public virtual byte[] GenerateMedicalLetter(string logopath, string signature, MedicalDocumentModel medicalDocumentModel)
        {
            // The patient and practitioner are used below without null checks, as in the internal
            // letter, so both records must exist.
            var patient = _customerService.GetCustomerById(medicalDocumentModel.PatientId);
            var practitioner = _onlineNutritionistService.GetOnlineNutritionistByCustomerId(_workContext.CurrentCustomer.Id);
            var dateOfBirth = patient.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth);


            // LetterContent fills Observations and Diagnosis fills PatientDiagnostic. The patient,
            // date and consultation-date rules are the same as in GenerateInternalMedicalLetter.
            var template = new MedicalLetterTemplateModel()
            {
                ClinicName = OwnerName,
                ClinicAddress = OwnerAddress,
                ClinicEmail = OwnerEmail,
                ClinicPhoneNumber = OwnerPhone,
                ClinicWebsite = SiteUrl,
                DocumentTitle = _localizationService.GetResource("MedicalLetter.Template.Title"),
                InAttentionOfLabel = _localizationService.GetResource("MedicalLetter.Template.InAttentionOf.Label"),
                RegardingThePatientLabel = _localizationService.GetResource("MedicalLetter.Template.RegardingThePatient.Label"),
                PatientDiagnosticLabel = _localizationService.GetResource("MedicalLetter.Template.PatientDiagnostic.Label"),
                PractitionerNameLabel = _localizationService.GetResource("MedicalLetter.Template.PractitionerName.Label"),
                DocumentDateLabel = _localizationService.GetResource("MedicalLetter.Template.DocumentDate.Label"),
                PatientFullNameLabel = _localizationService.GetResource("MedicalLetter.Template.PatientFullName.Label"),
                PatientBirthDateLabel = _localizationService.GetResource("MedicalLetter.Template.PatientBirthDate.Label"),
                PatientCityLabel = _localizationService.GetResource("MedicalLetter.Template.PatientCity.Label"),
                PatientIdLabel = _localizationService.GetResource("MedicalLetter.Template.PatientId.Label"),
                ObservationsLabel = _localizationService.GetResource("MedicalLetter.Template.Observations.Label"),
                SignatureLabel = _localizationService.GetResource("MedicalLetter.Template.Signature.Label"),
                PatientFullName = patient.FullName,
                PatientBirthDate = dateOfBirth.HasValue ? dateOfBirth.Value.ToString("dd.MM.yyyy") : "",
                PatientCity = patient.GetAttribute<string>(SystemCustomerAttributeNames.City) ?? "",
                PatientId = patient.Id.ToString(),
                PatientDiagnostic = medicalDocumentModel.Diagnosis,
                Observations = medicalDocumentModel.LetterContent,
                PractitionerName = practitioner.FullName,
                DocumentDate = _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture),
                ConsultationDate = medicalDocumentModel.ConsultationId == null ? _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : _doctorService.GetConsultationById(medicalDocumentModel.ConsultationId.Value)?.DoctorAppointment?.AppointmentDate.ToString("dd.MM.yyyy")
            };

            // PlatformFile becomes the folder name. When it is Standard, the fallback check below
            // tests the same file a second time.
            var templatePath = HttpContext.Current.Server.MapPath(string.Format("/Themes/GrandNodeTheme/Content/templates/{0}/MedicalLetter.pdf", PlatformFile));
            if (!File.Exists(templatePath))
            {
                templatePath = HttpContext.Current.Server.MapPath($"/Themes/GrandNodeTheme/Content/templates/Standard/MedicalLetter.pdf");
            }

            // Returns the bytes that FillPdfTemplate produces from the model and the resolved
            // file.
            return _pdfService.FillPdfTemplate(template, templatePath, logopath, signature);
        }

        /// <summary>
        /// Fills the prescription form. Besides the letter data it adds first and last name
        /// separately, gender, age, street address and county, and it puts LetterContent into
        /// MedicalPrescription.
        /// </summary>
        public virtual byte[] GenerateMedicalRecipe(string logopath, string signature, MedicalDocumentModel medicalDocumentModel)
        {
            var patient = _customerService.GetCustomerById(medicalDocumentModel.PatientId);
            var practitioner = _onlineNutritionistService.GetOnlineNutritionistByCustomerId(_workContext.CurrentCustomer.Id);
            var dateOfBirth = patient.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth);
            // The age text is the number from CommonHelper.GetAgeFromBirthDay, a space, then the
            // localized years word, for example 34 followed by that resource. With no birth date
            // it is a dash, not an empty string.
            var patientAge = dateOfBirth.HasValue ? CommonHelper.GetAgeFromBirthDay(dateOfBirth.Value) + " " + _localizationService.GetResource("common.years") : "-";
            var gender = patient.GetAttribute<string>(SystemCustomerAttributeNames.Gender);
            // The county id is stored as a nullable int attribute. A missing value and zero both
            // mean no county.
            var stateId = patient.GetAttribute<int?>(SystemCustomerAttributeNames.StateProvinceId);


            // PatientCounty looks up the state by id only when the id is set and non-zero. The
            // lookup result's Name is read directly, so a non-zero id must point to an existing
            // state record.
            var template = new MedicalRecipeTemplateModel()
            {
                ClinicName = OwnerName,
                ClinicAddress = OwnerAddress,
                ClinicEmail = OwnerEmail,
                ClinicPhoneNumber = OwnerPhone,
                ClinicWebsite = SiteUrl,
                DocumentTitle = _localizationService.GetResource("MedicalRecipe.Template.Title"),
                PatientLastNameLabel = _localizationService.GetResource("MedicalRecipe.Template.PatientLastName.Label"),
                PatientFirstNameLabel = _localizationService.GetResource("MedicalRecipe.Template.PatientFirstName.Label"),
                PatientGenderLabel = _localizationService.GetResource("MedicalRecipe.Template.PatientGender.Label"),
                PatientAgeLabel = _localizationService.GetResource("MedicalRecipe.Template.PatientAge.Label"),
                PatientDiagnosticLabel = _localizationService.GetResource("MedicalRecipe.Template.PatientDiagnostic.Label"),
                PatientRpLabel = _localizationService.GetResource("MedicalRecipe.Template.PatientRp.Label"),
                PractitionerNameLabel = _localizationService.GetResource("MedicalRecipe.Template.PractitionerName.Label"),
                DocumentDateLabel = _localizationService.GetResource("MedicalRecipe.Template.PrescriptionDate.Label"),
                PatientFullNameLabel = _localizationService.GetResource("MedicalRecipe.Template.PatientFullName.Label"),
                PatientCityLabel = _localizationService.GetResource("MedicalRecipe.Template.City.Label"),
                PatientAddressLabel = _localizationService.GetResource("MedicalRecipe.Template.Address.Label"),
                PatientCountyLabel = _localizationService.GetResource("MedicalRecipe.Template.County.Label"),
                SignatureLabel = _localizationService.GetResource("MedicalRecipe.Template.Signature.Label"),
                PatientLastName = patient.LastName,
                PatientFirstName = patient.FirstName,
                PatientGender = !string.IsNullOrWhiteSpace(gender) ? gender : "",
                PatientCity = patient.GetAttribute<string>(SystemCustomerAttributeNames.City) ?? "",
                PatientAddress = patient.GetAttribute<string>(SystemCustomerAttributeNames.StreetAddress) ?? "",
                PatientCounty = stateId.HasValue && stateId.Value != 0 ? _stateProvinceService.GetStateProvinceById(stateId.Value).Name : "",
                PatientAge = patientAge,
                PatientDiagnostic = medicalDocumentModel.Diagnosis,
                MedicalPrescription = medicalDocumentModel.LetterContent,
                PractitionerName = practitioner.FullName,
                DocumentDate = _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture),
                ConsultationDate = medicalDocumentModel.ConsultationId == null ? _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : _doctorService.GetConsultationById(medicalDocumentModel.ConsultationId.Value)?.DoctorAppointment?.AppointmentDate.ToString("dd.MM.yyyy")

            };

            // Looks in the theme folder first and falls back to Standard/MedicalRecipe.pdf when
            // that file does not exist.
            var templatePath = HttpContext.Current.Server.MapPath(string.Format("/Themes/GrandNodeTheme/Content/templates/{0}/MedicalRecipe.pdf", PlatformFile));
            if (!File.Exists(templatePath))
            {
                templatePath = HttpContext.Current.Server.MapPath($"/Themes/GrandNodeTheme/Content/templates/Standard/MedicalRecipe.pdf");
            }

            return _pdfService.FillPdfTemplate(template, templatePath, logopath, signature);
        }

        /// <summary>
        /// Fills the medical evaluation report form. Unlike the other form generators it looks up
        /// no practitioner. It copies the history, treatment, allergy, exam, investigation,
        /// diagnosis, recommendation and other-mention texts from the model into locals before
        /// building the template.
        /// </summary>
        public virtual byte[] GenerateMedicalConclusions(string logopath, string signature, MedicalDocumentModel medicalDocumentModel)
        {
            var patient = _customerService.GetCustomerById(medicalDocumentModel.PatientId);
            var dateOfBirth = patient.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth);

            // Prints the email stored on the patient's account record. Nothing in the model
            // supplies an email.
            var email = patient.Email;
            var reasonAppointment = medicalDocumentModel.ReasonMedicalHistory;
            var personalPathological = medicalDocumentModel.PersonalPathologicalHistory;
            var currentTreatment = medicalDocumentModel.MedicalTreatment;
            var knownAllergies = medicalDocumentModel.KnownAlergies;
            var clinicalExam = medicalDocumentModel.ClinicalExam;
            var paraclinicalInvestigations = medicalDocumentModel.ParaclinicalInvestigations;
            var stageDiagnosis = medicalDocumentModel.Diagnosis;
            // LetterContent is printed as the recommendations here, just as the other generators
            // print it as observations or prescription.
            var recommendations = medicalDocumentModel.LetterContent;
            var otherMentions = medicalDocumentModel.OtherMentions;
            var documentdate = _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
            // Same consultation-date rule as the other generators. Without a ConsultationId it
            // equals documentdate, so both dates show the same day.
            var appointmentDate = medicalDocumentModel.ConsultationId == null ? _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : _doctorService.GetConsultationById(medicalDocumentModel.ConsultationId.Value)?.DoctorAppointment?.AppointmentDate.ToString("dd.MM.yyyy");

            // Every label uses the MedicalEvaluationReport resource prefix. The report carries
            // both a document date and a consultation date.
            var template = new MedicalEvaluationReportTemplateModel()
            {
                ClinicName = OwnerName,
                ClinicAddress = OwnerAddress,
                ClinicEmail = OwnerEmail,
                ClinicPhoneNumber = OwnerPhone,
                ClinicWebsite = SiteUrl,
                DocumentTitle = _localizationService.GetResource("MedicalEvaluationReport.Template.Title"),
                PatientFullNameLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.PatientFullName.Label"),
                PatientBirthDateLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.PatientDateOfBirth.Label"),
                PatientCityLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.PatientCity.Label"),
                PatientIdLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.PatientId.Label"),
                PatientEmailLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.PatientEmail.Label"),
                ReasonMedicalHistoryLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.ReasonMedicalHistory.Label"),
                PersonalPathologicalHistoryLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.PersonalPathologicalHistory.Label"),
                CurrentTreatmentLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.CurrentTreatment.Label"),
                KnownAllergiesLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.KnownAllergies.Label"),
                ClinicalExamLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.ClinicalExam.Label"),
                ParaclinicalInvestigationsLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.ParaclinicalInvestigations.Label"),
                StageDiagnosisLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.StageDiagnosis.Label"),
                RecommendationsLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.Recommendations.Label"),
                OtherMentionsLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.OtherMentions.Label"),
                ConsultationDateLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.ConsultationDate.Label"),
                SignatureLabel = _localizationService.GetResource("MedicalEvaluationReport.Template.Signature.Label"),
                PatientFullName = patient.FullName,
                PatientBirthDate = dateOfBirth.HasValue ? dateOfBirth.Value.ToString("dd.MM.yyyy") : "",
                PatientCity = patient.GetAttribute<string>(SystemCustomerAttributeNames.City) ?? "",
                PatientId = patient.Id.ToString(),
                PatientEmail = email,
                ReasonMedicalHistory = reasonAppointment,
                PersonalPathologicalHistory = personalPathological,
                CurrentTreatment = currentTreatment,
                KnownAllergies = knownAllergies,
                ClinicalExam = clinicalExam,
                ParaclinicalInvestigations = paraclinicalInvestigations,
                StageDiagnosis = stageDiagnosis,
                Recommendations = recommendations,
                OtherMentions = otherMentions,
                DocumentDate = documentdate,
                ConsultationDate = appointmentDate
            };

            // Looks in the theme folder first and falls back to
            // Standard/MedicalEvaluationReport.pdf when that file does not exist.
            var templatePath = HttpContext.Current.Server.MapPath(string.Format("/Themes/GrandNodeTheme/Content/templates/{0}/MedicalEvaluationReport.pdf", PlatformFile));
            if (!File.Exists(templatePath))
            {
                templatePath = HttpContext.Current.Server.MapPath($"/Themes/GrandNodeTheme/Content/templates/Standard/MedicalEvaluationReport.pdf");
            }

            return _pdfService.FillPdfTemplate(template, templatePath, logopath, signature);
        }


        /// <summary>
        /// Validates the medicine list stored as JSON in MedicalTreatment. If the list passes, it
        /// returns the HTML of a treatment schedule; if not, it returns an empty string and sets
        /// error to a localized message. GenerateMedicalDocument turns the HTML into a PDF.
        /// </summary>
        public virtual string GenerateMedicalTreatment(string logopath, string signature, MedicalDocumentModel medicalDocumentModel, out string error)
        {
            // Cleared first so the later checks can test whether any rule has set a message.
            error = string.Empty;
            var customer = _customerService.GetCustomerById(medicalDocumentModel.PatientId);
            // The practitioner supplies only the name and phone at the bottom of the schedule. It
            // is fetched before validation, though, and must exist.
            var practitioner = _onlineNutritionistService.GetOnlineNutritionistByCustomerId(_workContext.CurrentCustomer.Id);
            // The header is built before validation, so the settings are read even when the list
            // is later rejected.
            string document_header = GenerateDocumentHeader();
            // A null MedicalTreatment is replaced by an empty string before deserializing. The
            // text is read as a JSON array of TreatmentModel objects with Pill, Morning, Lunch,
            // Evening and Body values.
            List<TreatmentModel> medicaments = JsonConvert.DeserializeObject<List<TreatmentModel>>(medicalDocumentModel.MedicalTreatment ?? string.Empty);
            // A null or empty list has nothing to schedule, so it produces the no-medicine message
            // and an empty result.
            if (medicaments == null || medicaments.Count == 0)
            {
                error = _localizationService.GetResource("doctorarea.medical.treatment.no.medicine");
                return string.Empty;
            }
            // Every row needs non-blank Pill, Morning, Lunch, Evening and Body values. A single
            // blank field anywhere rejects the whole list and returns at once, which also means
            // the Length calls below never see a null.
            if (medicaments.Any(x => string.IsNullOrWhiteSpace(x.Pill))
            || medicaments.Any(x => string.IsNullOrWhiteSpace(x.Morning))
            || medicaments.Any(x => string.IsNullOrWhiteSpace(x.Lunch))
            || medicaments.Any(x => string.IsNullOrWhiteSpace(x.Evening))
            || medicaments.Any(x => string.IsNullOrWhiteSpace(x.Body)))
            {
                error = _localizationService.GetResource("RequiredFields.Error");
                return string.Empty;
            }
            // Pill and the three dose columns are capped at 100 characters. This branch only
            // records a message and does not return, so the Body check below still runs.
            if (medicaments.Any(x => x.Pill.Length > 100)
            || medicaments.Any(x => x.Morning.Length > 100)
            || medicaments.Any(x => x.Lunch.Length > 100)
            || medicaments.Any(x => x.Evening.Length > 100))
            {
                error = _localizationService.GetResource("MedicalDocuments.Diagnosis.TooLong");
            }
            // Body has its own limit from OnlinePractitionerSettings. This message is assigned
            // after the previous one, so when both limits are exceeded it replaces it. For
            // example, a 120-character Pill plus an over-limit Body reports only this message.
            int maxLength = _onlinePractitionerSettings.MedicalDocumentInputCharacterLimit;
            if (medicaments.Any(x => x.Body.Length > maxLength))
            {
                error = _localizationService.GetResource("MedicalDocuments.InternalLetter.Observations.TooLong");
            }
            // The HTML is built only when no length rule has set a message. Otherwise control
            // reaches the final return with error already set.
            if (string.IsNullOrWhiteSpace(error))
            {
                var tempString = new StringBuilder();
                // Builds, in order: a top table with the logo at left and the clinic header at
                // right, a centered title, the patient's last and first names, the medicine table,
                // and then the practitioner, date, phone and optional signature.
                tempString.AppendLine("<div style=\"text-align:justify;\">");
                tempString.AppendLine("<table>");
                tempString.AppendLine("<tr>");
                tempString.AppendLine("<td>");
                tempString.AppendLine("<table>");
                tempString.AppendLine("<tr>");
                tempString.AppendLine("<td>");
                // logopath goes straight into the img src, so it has to be a location that
                // HTMLWorker can load the image from.
                tempString.AppendLine("<img width=\"100\" height=\"auto\" src =\"" + logopath + "\"></img>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("</tr>");
                tempString.AppendLine("</table>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td style=\"font-size:10px;\">");
                tempString.AppendLine(document_header);
                tempString.AppendLine("</td>");
                tempString.AppendLine("</tr>");
                tempString.AppendLine("</table>");
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<h1 style=\"text-align:center; font-size:20px;\">SCHEMA DE TRATAMENT</h1>");
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<table>");
                tempString.AppendLine("<tr>");
                tempString.AppendLine("<td>");
                // Last and first names come from the customer record found by PatientId and are
                // placed in separate cells.
                tempString.AppendLine("<span>Nume: " + customer.LastName + "</span>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td>");
                tempString.AppendLine("<span>Prenume: " + customer.FirstName + "</span>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("</tr>");
                tempString.AppendLine("</table>");
                tempString.AppendLine("<br/>");

                // Starts the medicine table with six columns. No stylesheet is set on the parser
                // in ConvertStringToBytePdf, so every header and data cell carries its own inline
                // centering and border style.
                tempString.AppendLine("<table class=\"tableTreatments\" style=\"text-align:center; border: 1px solid #ddd;\" >");
                tempString.AppendLine("<tr>");
                tempString.AppendLine("<th style=\"text-align:center; border: 1px solid #ddd;\">Nr. crt.</th>");
                tempString.AppendLine("<th style=\"text-align:center; border: 1px solid #ddd;\">Medicament</th>");
                tempString.AppendLine("<th style=\"text-align:center; border: 1px solid #ddd;\">Dimineata</th>");
                tempString.AppendLine("<th style=\"text-align:center; border: 1px solid #ddd;\">Pranz</th>");
                tempString.AppendLine("<th style=\"text-align:center; border: 1px solid #ddd;\">Seara</th>");
                tempString.AppendLine("<th style=\"text-align:center; border: 1px solid #ddd;\">Observatii</th>");
                tempString.AppendLine("</tr>");
                // Row numbers follow list order and start at 1, so the first medicine in the JSON
                // array is numbered 1.
                int i = 1;
                // Each medicine becomes one row, with its values appended as raw text. Body, whose
                // limit comes from settings, goes in the last column.
                foreach (var item in medicaments)
                {
                    tempString.AppendLine("<tr>");
                    tempString.AppendLine("<td style=\"text-align:center; border: 1px solid #ddd;\">" + i.ToString() + "</td>");
                    tempString.AppendLine("<td style=\"text-align:center; border: 1px solid #ddd;\">" + item.Pill + "</td>");
                    tempString.AppendLine("<td style=\"text-align:center; border: 1px solid #ddd;\">" + item.Morning + "</td>");
                    tempString.AppendLine("<td style=\"text-align:center; border: 1px solid #ddd;\">" + item.Lunch + "</td>");
                    tempString.AppendLine("<td style=\"text-align:center; border: 1px solid #ddd;\">" + item.Evening + "</td>");
                    tempString.AppendLine("<td style=\"text-align:center; border: 1px solid #ddd;\">" + item.Body + "</td>");
                    tempString.AppendLine("</tr>");
                    i++;
                }
                tempString.AppendLine("</table>");
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<div>");
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<table>");
                tempString.AppendLine("<tr>");

                tempString.AppendLine("<td colspan=\"2\">");
                // The practitioner name spans two columns of the signature table.
                tempString.AppendLine("<span>Medic: " + practitioner.FullName + "</span>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td>");
                // Prints the date part of the current user time as the culture's default DateTime
                // text cut to its first ten characters. With a dd.MM.yyyy short date pattern this
                // is exactly the date; other patterns give a different slice.
                tempString.AppendLine("<span>Data: " + _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).Date.ToString().Substring(0, 10) + "</span>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("</tr>");
                tempString.AppendLine("<tr>");
                tempString.AppendLine("<td>");
                // The phone comes from the practitioner's own customer attributes, not from the
                // clinic settings used in the header.
                tempString.AppendLine("<span>Telefon: " + practitioner.Customer.GetAttribute<string>(SystemCustomerAttributeNames.Phone) + "</span>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("<td>");
                tempString.AppendLine("</td>");
                tempString.AppendLine("</tr>");
                tempString.AppendLine("</table>");
                // Only a non-empty signature path adds the 250-point image box. An empty string
                // leaves the signature area out entirely.
                if (signature != "")
                {
                    tempString.AppendLine("<div style=\"width: 250px; height: 250px\">");
                    tempString.AppendLine("<img width=\"100%\" height=\"auto\" src =\"" + signature + "\"></img>");
                    tempString.AppendLine("</div>");
                }
                // Closes the signature div and then the outer justify div opened at the start of
                // the HTML.
                tempString.AppendLine("</div>");
                tempString.AppendLine("</div>");

                // Returns the HTML string; GenerateMedicalDocument converts it to PDF.
                return tempString.ToString();
            }

            // Reached only when a length rule has set error.
            return string.Empty;
        }

        /// <summary>
        /// Fills the recommendations form with clinic data, the doctor's name, patient identity
        /// (name, birth date, PIN and id), consultation date and id, and the history, diagnosis,
        /// exam and treatment texts. Unlike the other form models it sets no localized labels.
        /// </summary>
        public virtual byte[] GenerateMedicalRecommendations(string logopath, string signature, MedicalDocumentModel medicalDocumentModel)
        {
            // The patient and practitioner are used below without null checks, so both records
            // must exist.
            var patient = _customerService.GetCustomerById(medicalDocumentModel.PatientId);
            var practitioner = _onlineNutritionistService.GetOnlineNutritionistByCustomerId(_workContext.CurrentCustomer.Id);
            var dateOfBirth = patient.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth);




            // ConsultationId is printed as the numeric id in text, or as a localized note about
            // generation from the patient profile when the model has none. A null PatientPIN
            // becomes an empty string.
            var template = new MedicalRecommendationsTemplateModel()
            {
                ClinicName = OwnerName,
                ClinicAddress = OwnerAddress,
                ClinicEmail = OwnerEmail,
                ClinicPhoneNumber = OwnerPhone,
                ClinicWebsite = SiteUrl,
                DoctorName = practitioner.FullName,
                PatientFullName = patient.FullName,
                PatientBirthDate = dateOfBirth.HasValue
                      ? dateOfBirth.Value.ToString("dd.MM.yyyy") : "",
                PatientPIN = patient.PIN ?? "",
                ConsultationDate = medicalDocumentModel.ConsultationId == null
                      ? _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy",
                            CultureInfo.InvariantCulture)
                      : _doctorService.GetConsultationById(medicalDocumentModel.ConsultationId.Value)
                            ?.DoctorAppointment?.AppointmentDate.ToString("dd.MM.yyyy"),
                PatientId = patient.Id.ToString(),
                ConsultationId = medicalDocumentModel.ConsultationId == null ? _localizationService.GetResource("medicaldocument.generated.from.patientprofile") : medicalDocumentModel.ConsultationId.ToString(),
                ReasonMedicalHistory = medicalDocumentModel.ReasonMedicalHistory,
                PatientDiagnostic = medicalDocumentModel.Diagnosis,
                ClinicalExam = medicalDocumentModel.ClinicalExam,
                RecommendedTreatment = medicalDocumentModel.LetterContent
            };

            // Looks in the theme folder first and falls back to
            // Standard/MedicalRecommendations.pdf when that file does not exist.
            var templatePath = HttpContext.Current.Server.MapPath(string.Format("/Themes/GrandNodeTheme/Content/templates/{0}/MedicalRecommendations.pdf", PlatformFile));
            if (!File.Exists(templatePath))
            {
                templatePath = HttpContext.Current.Server.MapPath($"/Themes/GrandNodeTheme/Content/templates/Standard/MedicalRecommendations.pdf");
            }

            return _pdfService.FillPdfTemplate(template, templatePath, logopath, signature);
        }

        /// <summary>
        /// Fills the recommendations-and-conclusions form. Here the patient appears as one summary
        /// line instead of separate labelled fields.
        /// </summary>
        public virtual byte[] GenerateMedicalRecommendationsConclusions(string logopath, string signature, MedicalDocumentModel medicalDocumentModel)
        {
            var patient = _customerService.GetCustomerById(medicalDocumentModel.PatientId);
            var practitioner = _onlineNutritionistService.GetOnlineNutritionistByCustomerId(_workContext.CurrentCustomer.Id);
            var dateOfBirth = patient.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth);


            // Empty when there is no birth date, so the age is simply left out of the summary line
            // instead of being shown as a dash.
            string age = dateOfBirth.HasValue ? CommonHelper.GetAgeFromBirthDay(dateOfBirth.Value) + " " + _localizationService.GetResource("common.years") : "";
            string gender = patient.GetAttribute<string>(SystemCustomerAttributeNames.Gender) ?? "";
            string city = patient.GetAttribute<string>(SystemCustomerAttributeNames.City) ?? "";

            // PatientInfo joins the full name with age, gender and city. Each part is prefixed by
            // a comma and a space and skipped when empty, so a patient with no birth date, gender
            // F and city X reads as Name, F, X.
            var template = new MedicalRecommendationsConclusionsTemplateModel()
            {
                ClinicName = OwnerName,
                ClinicAddress = OwnerAddress,
                ClinicEmail = OwnerEmail,
                ClinicPhoneNumber = OwnerPhone,
                ClinicWebsite = SiteUrl,
                DocumentTitle = _localizationService.GetResource("MedicalRecommendationsConclusions.Template.Title"),
                RegardingThePatientLabel = _localizationService.GetResource("MedicalRecommendationsConclusions.Template.RegardingThePatient.Label"),
                PractitionerNameLabel = _localizationService.GetResource("MedicalRecommendationsConclusions.Template.PractitionerName.Label"),
                DocumentDateLabel = _localizationService.GetResource("MedicalRecommendationsConclusions.Template.DocumentDate.Label"),
                PatientInfo = patient.FullName + (!string.IsNullOrEmpty(age) ? ", " + age : "") + (!string.IsNullOrEmpty(gender) ? ", " + gender : "") + (!string.IsNullOrEmpty(city) ? ", " + city : ""),
                Observations = medicalDocumentModel.LetterContent,
                PractitionerName = practitioner.FullName,
                DocumentDate = _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture),
                ConsultationDate = medicalDocumentModel.ConsultationId == null ? _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : _doctorService.GetConsultationById(medicalDocumentModel.ConsultationId.Value)?.DoctorAppointment?.AppointmentDate.ToString("dd.MM.yyyy")
            };

            // Looks in the theme folder first and falls back to
            // Standard/MedicalRecommendationsConclusions.pdf when that file does not exist.
            var templatePath = HttpContext.Current.Server.MapPath(string.Format("/Themes/GrandNodeTheme/Content/templates/{0}/MedicalRecommendationsConclusions.pdf", PlatformFile));
            if (!File.Exists(templatePath))
            {
                templatePath = HttpContext.Current.Server.MapPath($"/Themes/GrandNodeTheme/Content/templates/Standard/MedicalRecommendationsConclusions.pdf");
            }

            return _pdfService.FillPdfTemplate(template, templatePath, logopath, signature);
        }


        /// <summary>
        /// Renders an HTML template chosen by templateType. Common tokens (clinic, patient,
        /// consultation, doctor, and invoice for proforma) are replaced in the localized header,
        /// body and footer, and questionnaire tokens only in the body. The body is then parsed into
        /// a document whose margins fit the header and footer tables.
        /// </summary>
        public virtual byte[] GeneratePdfByDocumentType(string logopath, string signature, string profilePicture, MedicalDocumentModel medicalDocumentModel, PdfTemplateType templateType)
        {
            var customer = _customerService.GetCustomerById(medicalDocumentModel.PatientId);
            // Starts from a new instance that each case below replaces with the template fetched
            // by its fixed name.
            var template = new DocumentPdfTemplate();

            switch (templateType)
            {
                case PdfTemplateType.Report:
                    // Templates are fetched by a fixed name, so a template with that name must be
                    // stored for each type that is used.
                    template = _documentPdfTemplateService.GetDocumentPdfTemplateByName("MedicalReport.Template");
                    break;

                case PdfTemplateType.GeneralDocument:
                    template = _documentPdfTemplateService.GetDocumentPdfTemplateByName("MedicalDocument.Template");
                    break;

                case PdfTemplateType.Proforma:
                    template = _documentPdfTemplateService.GetDocumentPdfTemplateByName("ProformaInvoice.Template");
                    break;

            }

            // GetLocalized takes each part in the current language, so token replacement runs on
            // the localized text.
            var header = template.GetLocalized(x => x.Header);
            var body = template.GetLocalized(x => x.Body);
            var footer = template.GetLocalized(x => x.Footer);

            _settingService.LoadSetting<OnlinePractitionerSettings>(0);

            // This token list is shared by the header, body and footer. The provider methods
            // append to the list passed in, and the order of the calls below only decides which
            // groups are present.
            List<Token> CommonTokens = new List<Token>();

            // The clinic tokens receive logopath so that a template can refer to the logo.
            _documentPdfTokenProvider.AddClinicTokens(CommonTokens, logopath);
            _documentPdfTokenProvider.AddPatientTokens(CommonTokens, customer);

            // Consultation and doctor tokens are added only when the model has those ids;
            // otherwise no such tokens are added to the list.
            if (medicalDocumentModel.ConsultationId.HasValue)
            {
                var consultation = _doctorService.GetConsultationById(medicalDocumentModel.ConsultationId.Value);
                _documentPdfTokenProvider.AddConsultationTokens(CommonTokens, consultation);
            }

            if (medicalDocumentModel.FromDoctorId.HasValue)
            {
                // The doctor is found by FromDoctorId, not through the current customer as in the
                // form-based generators. The signing doctor, their signature and their profile
                // picture therefore come from the model.
                var practitioner = _onlineNutritionistService.GetOnlineNutritionistById(medicalDocumentModel.FromDoctorId.Value);
                _documentPdfTokenProvider.AddDoctorTokens(CommonTokens, practitioner, signature, profilePicture);
            }
            if (templateType == PdfTemplateType.Proforma)
            {
                _documentPdfTokenProvider.AddProformaInvoiceTokens(CommonTokens);
            }

            // The common tokens are replaced in all three parts before the body receives the
            // questionnaire tokens.
            var resultHeader = _tokenizer.Replace(header, CommonTokens, false);
            var resultBody = _tokenizer.Replace(body, CommonTokens, false);
            var resultFooter = _tokenizer.Replace(footer, CommonTokens, false);

            // Questionnaire content tokens are built for Report and GeneralDocument with the
            // matching type. Proforma adds none, so the second Replace runs on the body with an
            // empty list.
            List<Token> SpecialTokens = new List<Token>();
            switch (templateType)
            {
                case PdfTemplateType.Report:
                    _documentPdfTokenProvider.AddQuestionnaireContentTokens(SpecialTokens, medicalDocumentModel, PdfTemplateType.Report);
                    break;
                case PdfTemplateType.GeneralDocument:
                    _documentPdfTokenProvider.AddQuestionnaireContentTokens(SpecialTokens, medicalDocumentModel, PdfTemplateType.GeneralDocument);
                    break;
                case PdfTemplateType.Proforma:
                    break;
            }


            // Only the body gets the special tokens. Header and footer keep just the common
            // replacements.
            resultBody = _tokenizer.Replace(resultBody, SpecialTokens, false);

            // Diacritics are removed from all three parts after token replacement, so values
            // filled in from patient and clinic data are affected as well as the template text.
            resultHeader = CommonHelper.RemoveDiacritics(resultHeader);
            resultBody = CommonHelper.RemoveDiacritics(resultBody);
            resultFooter = CommonHelper.RemoveDiacritics(resultFooter);

            // Turns a non-breaking-space entity written without its semicolon and followed by a
            // space into the proper entity, consuming that space: a&nbsp b becomes a&nbsp;b.
            resultBody = resultBody.Replace("&nbsp ", "&nbsp;");

            // The header and footer tables are built first because their measured heights set the
            // document's top and bottom margins.
            Document doc = BuildDocWithHeaderAndFooter(resultHeader, resultFooter, out PdfPTable headerTable, out PdfPTable footerTable);

            HTMLWorker htmlparser = new HTMLWorker(doc);
            MemoryStream memoryStream = new MemoryStream();
            var writer = PdfWriter.GetInstance(doc, memoryStream);
            // Both tables are given to the TextEvents page event. It is attached before Open so
            // that it is in place from the first page.
            writer.PageEvent = new TextEvents(headerTable, footerTable);
            StringReader sr = new StringReader(resultBody);

            doc.Open();

            // For proforma invoices a stylesheet sets a border of 1 on every table tag. It is
            // applied before Parse so the body's tables pick it up.
            if (templateType == PdfTemplateType.Proforma)
            {
                StyleSheet styles = new StyleSheet();
                styles.LoadTagStyle("table", "border", "1");

                htmlparser.SetStyleSheet(styles);
            }

            htmlparser.Parse(sr);

            // Close writes the final content and trailer, so the bytes are read only afterwards.
            doc.Close();
            byte[] pdfBytes = memoryStream.ToArray();
            memoryStream.Close();
            return pdfBytes;
        }

        /// <summary>
        /// Parses the header and footer HTML with XMLWorkerHelper into two single-column,
        /// borderless one-cell tables. It then creates an A4 document whose top and bottom margins
        /// leave room for them, and returns the document and the tables.
        /// </summary>
        private Document BuildDocWithHeaderAndFooter(string headerContent, string footerContent, out PdfPTable pdfTabHeader, out PdfPTable pdfTabFooter)
        {
            pdfTabHeader = new PdfPTable(1);
            pdfTabFooter = new PdfPTable(1);

            PdfPCell cellHeader = new PdfPCell();
            // Each parsed element is added to the cell in order. The null second argument means no
            // CSS is given to the parser.
            foreach (var element in XMLWorkerHelper.ParseToElementList(headerContent, null))
            {
                cellHeader.AddElement(element);
            }

            PdfPCell cellFooter = new PdfPCell();
            foreach (var element in XMLWorkerHelper.ParseToElementList(footerContent, null))
            {
                cellFooter.AddElement(element);
            }

            // Border 0 removes the cell frame, so only the content shows.
            cellHeader.Border = 0;
            cellFooter.Border = 0;

            pdfTabHeader.AddCell(cellHeader);
            pdfTabFooter.AddCell(cellFooter);

            var doc = new Document(PageSize.A4);

            // iText's A4 is 595 points wide, so each table's TotalWidth is 515 points. Setting a
            // fixed width lets TotalHeight be measured from the content before the document is
            // opened.
            pdfTabHeader.TotalWidth = doc.PageSize.Width - 80;
            pdfTabFooter.TotalWidth = doc.PageSize.Width - 80;

            // WidthPercentage is set as well, but the margin calculation below depends only on the
            // fixed TotalWidth through TotalHeight.
            pdfTabHeader.WidthPercentage = 70;
            pdfTabFooter.WidthPercentage = 70;

            // The margins are left 40 and right 30, top equal to the header height plus 20, and
            // bottom equal to the footer height plus 25. For example, a 60-point header gives an
            // 80-point top margin.
            doc.SetMargins(40, 30, pdfTabHeader.TotalHeight + 20, pdfTabFooter.TotalHeight + 25);

            return doc;
        }


        /// <summary>
        /// Builds the adult consent form as HTML and converts it to an A4 PDF. The HTML holds the
        /// clinic header and logo, the person's details, the emergency contact, the survey answers
        /// and each consent statement with the person's answer.
        /// </summary>
        public virtual byte[] GenerateConsentForm(ConsentFormModel consentFormModel, string logopath, ConsentAttrListModel list)
        {
            // The birth date is day, month and year joined by slashes without zero padding, so day
            // 5, month 3 and year Y give 5/3/Y.
            var dateOfBirth = consentFormModel.DateOfBirthDay.ToString() + "/" + consentFormModel.DateOfBirthMonth.ToString() + "/" + consentFormModel.DateOfBirthYear.ToString();


            // The same contact block as on the treatment schedule, read fresh from settings.
            string document_header = GenerateDocumentHeader();

            var tempString = new StringBuilder();

            // The outer div wraps all content. Its inline width, margin and font size are passed
            // to HTMLWorker exactly as written.
            tempString.AppendLine("<div style=\"text-align:justify; width:60 %;margin-left:20%; font-size:11px;\">");

            // Header table: the clinic contact block on the left and the logo on the right, inside
            // a nested table.
            tempString.AppendLine("<table>");
            tempString.AppendLine("<tr>");
            tempString.AppendLine("<td style=\"font-size:10px;\">");
            tempString.AppendLine(document_header);
            tempString.AppendLine("</td>");
            tempString.AppendLine("<td>");
            tempString.AppendLine("</td>");
            tempString.AppendLine("<td>");
            tempString.AppendLine("<table>");
            tempString.AppendLine("<tr>");
            tempString.AppendLine("<td>");
            tempString.AppendLine("</td>");
            tempString.AppendLine("<td>");
            tempString.AppendLine("<img width=\"100\" height=\"auto\" src =\"" + logopath + "\"></img>");
            tempString.AppendLine("</td>");
            tempString.AppendLine("</tr>");
            tempString.AppendLine("</table>");
            tempString.AppendLine("</td>");
            tempString.AppendLine("</tr>");
            tempString.AppendLine("</table>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div style=\"text-align:center;\">");
            tempString.AppendLine("<h2>Formular date personale si consimtamant prealabil</h2>");
            tempString.AppendLine("</div>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div>");
            tempString.AppendLine("Informatiile oferite in acest formular sunt necesare pentru a va putea oferi cele mai bune servicii si sunt tratate ca informatii confidentiale. In calitate de client, va asumati intreaga responsabilitate pentru corectitudinea, acuratetea si veridicitatea informatiilor inscrise.");
            tempString.AppendLine("</div>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Nume: </span>");
            tempString.AppendLine("<span>");
            // Model values are appended as raw text between the bold label spans. A null value
            // just leaves the span empty.
            tempString.AppendLine(consentFormModel.LastName);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> Prenume complet: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.FirstName);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold; margin-top:-3px;\">Data Nasterii: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(dateOfBirth);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Gen: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.Gender);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">CNP: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.CNP);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Oras de resedinta: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.CityResidence);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> Cartier: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.District);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> Sector: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.Sector);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Telefon: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.PhoneNumber);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> E-mail: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.Email);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Status Marital: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.MaritalStatus);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Aveti copii? </span>");
            tempString.AppendLine("<span>");
            // The yes/no text comes from the boolean. The child count and ages appear only when it
            // is true.
            tempString.AppendLine(consentFormModel.hasChildren ? "Da" : "Nu");
            tempString.AppendLine("</span>");
            if (consentFormModel.hasChildren)
            {
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<span style=\"font-weight:bold;\"> Daca da, cati? </span>");
                tempString.AppendLine("<span>");
                tempString.AppendLine(consentFormModel.childrenCount);
                tempString.AppendLine("</span>");
                tempString.AppendLine("<span style=\"font-weight:bold;\"> Ce varste au? </span>");
                tempString.AppendLine("<span>");
                tempString.AppendLine(consentFormModel.childrenAges);
                tempString.AppendLine("</span>");
            }
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Pe cine putem contacta in caz de urgenta? </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine("(va rugam sa furnizati datele pentru o persoana)");
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Nume: </span>");
            tempString.AppendLine("<span>");
            // Emergency-contact block: the name, relation and phone of one person from the model.
            tempString.AppendLine(consentFormModel.ContactPersonFullName);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> Calitate (sot/sotie, mama/tata, sora/frate, prieten/a, etc): </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.ContactPersonRelation);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Telefon: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormModel.ContactPersonPhone);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Sunteti de acord ca, pe parcursul tratamentului, specialistii centrului sa comunice cu persoana indicata de dvs. mai sus, daca este cazul, pentru a sustine demersul terapeutic? </span>");
            tempString.AppendLine("<div>");
            // Consent to contact the person above is printed from the boolean as a yes/no text.
            tempString.AppendLine(consentFormModel.ContactPersonAllowed ? "Da" : "Nu");
            tempString.AppendLine("</div><br/>");
            // The owner name is read from settings again for each question rather than taken from
            // the OwnerName field.
            tempString.AppendLine(string.Format("<span style=\"font-weight:bold;\">Cum ati aflat de " + _settingService.GetSettingByKey("generalsettings.owner.name", (string)null) + "?</span>"));
            tempString.AppendLine("<div>");
            tempString.AppendLine(consentFormModel.ResearchAnswer);
            tempString.AppendLine("</div><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Care este domeniul dvs. de activitate?</span>");
            tempString.AppendLine("<div>");
            tempString.AppendLine(consentFormModel.DomainAnswer);
            tempString.AppendLine("</div><br/>");
            tempString.AppendLine(string.Format("<span style=\"font-weight:bold;\">Ce v-a determinat sa alegeti " + _settingService.GetSettingByKey("generalsettings.owner.name", (string)null) + "?</span>"));
            tempString.AppendLine("<div>");
            tempString.AppendLine(consentFormModel.ChoiceAnswer);
            tempString.AppendLine("</div><br/>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div style=\"font-weight:bold;\">Consimtamant pentru prelucrarea datelor personale in conditiile Regulamentului UE 679/2016 (GDPR Regulamentul General privind Protectia Datelor)</div>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div>In conformitate cu Politica de Confidentialitate,</div>");
            tempString.AppendLine("<br/>");
            // The GDPR consent paragraph also inserts the owner name read from settings.
            tempString.AppendLine(string.Format("<div>Subsemnatul declar ca sunt de acord sa ofer datele mele personale/ ale beneficiarului al carui reprezentant legal sunt " + _settingService.GetSettingByKey("generalsettings.owner.name", (string)null) + ", in conditiile Regulamentului UE 679/2016, in scopul oferirii de catre Clinica a serviciilor medicale, psihologice si psihoterapeutice solicitate, astfel:</div>"));
            tempString.AppendLine("<br/>");

            // Each consent item prints its message followed by an agreement marker. The first
            // marker is used only when Bool is exactly the string 1; any other value, including
            // null, gives the second.
            foreach (var item in list.ConsentAttrList)
            {
                tempString.AppendLine("<div>");
                tempString.AppendLine(item.Message);
                tempString.AppendLine("</div>");
                if (item.Bool == "1")
                {
                    tempString.AppendLine("<div>ACORD</div>");
                }
                else
                {
                    tempString.AppendLine("<div>DEZACORD</div>");
                }
                tempString.AppendLine("<br/>");
            }
            // Fixed statements of the person's data rights follow the consent items.
            tempString.AppendLine("<div>Subsemnatul  mentionez de asemenea ca am fost informat in limbaj concis, usor de inteles si clar, cu privire la urmatoarele drepturi pe care le am referitor la datele personale oferite:</div>");
            tempString.AppendLine("<div>- de a-mi retrage acest consimtamant in orice moment, situatie in care Clinica isi rezerva dreptul de a suspenda acordarea serviciilor sale;</div>");
            tempString.AppendLine("<div>- de a solicita Clinicii acces la datele mele personale aflate in posesia acesteia;</div>");
            tempString.AppendLine("<br/>");
            // FormDate is printed as the model supplies it, separately from the generation stamp
            // below.
            tempString.AppendLine("<div>Data: ");
            tempString.AppendLine(consentFormModel.FormDate);
            tempString.AppendLine("</div>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div>Date de identificare PDF: </div>");
            tempString.AppendLine("<div>Data/Ora: ");
            // Identification block: the current user time in the culture's default DateTime
            // format, plus the last IP address and email of the work context's current customer.
            // That customer is whoever generates the PDF, not necessarily the person named in the
            // form.
            tempString.AppendLine(_dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString());
            tempString.AppendLine("</div>");
            tempString.AppendLine("<div>Adresa IP: ");
            tempString.AppendLine(_workContext.CurrentCustomer.LastIpAddress);
            tempString.AppendLine("</div>");
            tempString.AppendLine("<div>E-mail: ");
            tempString.AppendLine(_workContext.CurrentCustomer.Email);
            tempString.AppendLine("</div>");
            tempString.AppendLine("</div>");

            // Same conversion as ConvertStringToBytePdf, written inline: A4 with 50, 50, 20 and 20
            // point margins, writer attached before Open, bytes read after Close.
            StringReader sr = new StringReader(tempString.ToString());
            Document pdfDoc = new Document(PageSize.A4, 50f, 50f, 20f, 20f);
            HTMLWorker htmlparser = new HTMLWorker((IDocListener)pdfDoc);
            MemoryStream memoryStream = new MemoryStream();
            PdfWriter.GetInstance(pdfDoc, (Stream)memoryStream);
            pdfDoc.Open();
            htmlparser.Parse((TextReader)sr);
            pdfDoc.Close();
            byte[] bytes = memoryStream.ToArray();
            memoryStream.Close();
            return bytes;

        }

        /// <summary>
        /// Builds the consent form for a minor patient and converts it to PDF like the adult form.
        /// It holds the minor's identity, the guardian's identity and contact data, the
        /// guardian-consent and accompanying-parent declarations naming the second parent, the
        /// survey answers and the consent statements.
        /// </summary>
        public virtual byte[] GenerateConsentMinorForm(ConsentFormMinorModel consentFormMinorModel, string logopath, ConsentAttrListModel list)
        {

            // Both birth dates use the unpadded day/month/year form, joined by slashes.
            var dateOfBirthMinor = consentFormMinorModel.DateOfBirthDayMinor.ToString() + "/" + consentFormMinorModel.DateOfBirthMonthMinor.ToString() + "/" + consentFormMinorModel.DateOfBirthYearMinor.ToString();
            var dateOfBirthSupervisor = consentFormMinorModel.DateOfBirthDaySupervisor.ToString() + "/" + consentFormMinorModel.DateOfBirthMonthSupervisor.ToString() + "/" + consentFormMinorModel.DateOfBirthYearSupervisor.ToString();
            // Age is the model's own value as text, printed beside the guardian's birth date. It
            // is not calculated from either date.
            var age = consentFormMinorModel.Age.ToString();

            // The same clinic contact block as the adult form.
            string document_header = GenerateDocumentHeader();

            var tempString = new StringBuilder();

            tempString.AppendLine("<div style=\"text-align:justify; width:60 %;margin-left:20%; font-size:11px;\">");

            tempString.AppendLine("<table>");
            tempString.AppendLine("<tr>");
            tempString.AppendLine("<td style=\"font-size:10px;\">");
            tempString.AppendLine(document_header);
            tempString.AppendLine("</td>");
            tempString.AppendLine("<td>");
            tempString.AppendLine("</td>");
            tempString.AppendLine("<td>");
            tempString.AppendLine("<table>");
            tempString.AppendLine("<tr>");
            tempString.AppendLine("<td>");
            tempString.AppendLine("</td>");
            tempString.AppendLine("<td>");
            tempString.AppendLine("<img width=\"100\" height=\"auto\" src =\"" + logopath + "\"></img>");
            tempString.AppendLine("</td>");
            tempString.AppendLine("</tr>");
            tempString.AppendLine("</table>");
            tempString.AppendLine("</td>");
            tempString.AppendLine("</tr>");
            tempString.AppendLine("</table>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div style=\"text-align:center;\">");
            tempString.AppendLine("<h2>");
            tempString.AppendLine("Formular date personale si consimtamant prealabil pentru pacient minor");
            tempString.AppendLine("</h2>");
            tempString.AppendLine("</div>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div>");
            tempString.AppendLine("Informatiile oferite in acest formular sunt necesare pentru a va putea oferi cele mai bune servicii si sunt tratate ca informatii confidentiale. In calitate de client, va asumati intreaga responsabilitate pentru corectitudinea, acuratetea si veridicitatea informatiilor inscrise.");
            tempString.AppendLine("</div>");
            tempString.AppendLine("<br/>");
            // The minor's section holds only name, birth date, gender and CNP. The address and
            // contact fields that follow belong to the guardian's section.
            tempString.AppendLine("<span style=\"font-weight:bold; text-decoration:underline;\">Date pacient(minor)</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Nume: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.LastNameMinor);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> Prenume complet: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.FirstNameMinor);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold; margin-top:-3px;\">Data Nasterii: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(dateOfBirthMinor);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Gen: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.GenderMinor);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">CNP: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.CNP);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<br/>");
            // Guardian section: name, relation, birth date, age, gender, residence, phone, email
            // and marital status from the model.
            tempString.AppendLine("<span style=\"font-weight:bold; text-decoration:underline;\">Date apartinator</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Nume: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.LastNameSupervisor);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> Prenume complet: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.FirstNameSupervisor);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Tip relatie: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.SupervisorRelation);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold; margin-top:-3px;\">Data Nasterii: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(dateOfBirthSupervisor);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> Varsta: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(age);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Gen: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.GenderSupervisor);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Oras de resedinta: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.CityResidence);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> Cartier: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.District);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> Sector: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.Sector);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Telefon: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.PhoneNumber);
            tempString.AppendLine("</span>");
            tempString.AppendLine("<span style=\"font-weight:bold;\"> E-mail: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.EmailSupervisor);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Status Marital: </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.MaritalStatus);
            tempString.AppendLine("</span><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Mai aveti copii? </span>");
            tempString.AppendLine("<span>");
            tempString.AppendLine(consentFormMinorModel.hasOtherChildren ? "Da" : "Nu");
            tempString.AppendLine("</span>");
            // hasOtherChildren controls the extra count and ages line, in the same way hasChildren
            // does on the adult form.
            if (consentFormMinorModel.hasOtherChildren)
            {
                tempString.AppendLine("<br/>");
                tempString.AppendLine("<span style=\"font-weight:bold;\"> Daca da, cati? </span>");
                tempString.AppendLine("<span>");
                tempString.AppendLine(consentFormMinorModel.childrenCount);
                tempString.AppendLine("</span>");
                tempString.AppendLine("<span style=\"font-weight:bold;\"> Ce varste au? </span>");
                tempString.AppendLine("<span>");
                tempString.AppendLine(consentFormMinorModel.childrenAges);
                tempString.AppendLine("</span>");
            }
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<br/>");
            // The declaration paragraphs insert the guardian's and minor's names as last name and
            // first name joined by a single space.
            tempString.AppendLine("<div style=\"font-weight:bold;\">Consimtamantul parintelui/tutorelui clientului minor</div>");
            tempString.AppendLine("<div>Subsemnatul(a) ");
            tempString.AppendLine("<span style=\"font-weight:bold;\">");
            tempString.AppendLine(consentFormMinorModel.LastNameSupervisor + " " + consentFormMinorModel.FirstNameSupervisor);
            tempString.AppendLine("</span>");
            tempString.AppendLine(" in calitate de ");
            tempString.AppendLine("<span style=\"font-weight:bold;\">");
            tempString.AppendLine(consentFormMinorModel.SupervisorRelation);
            tempString.AppendLine("</span>");
            tempString.AppendLine(" pentru minorul ");
            tempString.AppendLine("<span style=\"font-weight:bold;\">");
            tempString.AppendLine(consentFormMinorModel.LastNameMinor + " " + consentFormMinorModel.FirstNameMinor);
            tempString.AppendLine("</span>");
            // The owner name is read from settings inside this paragraph, as in the other
            // owner-name texts.
            tempString.AppendLine(string.Format(", solicit evaluarea starii psihice actuale a acestuia pentru precizarea unui eventual diagnostic si formularea unui plan de interventie individualizat. Sunt informat ca " + _settingService.GetSettingByKey("generalsettings.owner.name", (string)null) + " asigura metode de diagnostic si de interventie noninvazive si ca nu asigura asistenta medicala psihiatrica si interventie farmacologica in situatii de urgenta. Sunt informat ca in astfel de situatii minorul va fi indrumat spre cea mai apropiata unitate spitaliceasca de profil. Sunt informat ca procesul de evaluarea a starii psihice si de interventie terapeutica poate presupune recomandarea de a efectua sedinte de evaluare psihiatrica, evaluare psihologica, psihoterapie, logopedie, consiliere psihologica si/sau sedinte de psihoeducatie, in functie de specificul cazului. Inteleg ca mi se vor aduce la cunostinta prin explicatii suficiente si pe intelesul meu:"));
            tempString.AppendLine("</div>");
            tempString.AppendLine("<div>&bull; diagnosticul si modul de stabilire a diagnosticului;</div>");
            tempString.AppendLine("<div>&bull; planul de interventie propus: scop, durata, metode, beneficii, eventuale neplaceri sau efecte secundare, alternative terapeutice;</div>");
            tempString.AppendLine("<div>&bull; alternativele psihofarmacologice, posibilele reactii adverse, interactiuni medicamentoase, posibilele consecinte ale tratamentului asupra activitatii desfasurate;</div>");
            tempString.AppendLine(string.Format("<div>&bull; prognosticul, rata de vindecare a afectiunii, riscul de reacutizare. Sunt informat ca minorul este in responsabilitatea mea in tot timpul petrecut in " + _settingService.GetSettingByKey("generalsettings.owner.name", (string)null) + " si ma angajez sa ii supraveghez comportamentul, asumandu-mi intreaga responsabilitate pentru eventualele consecinte ale actiunilor sale.</div>"));
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div style=\"font-weight:bold;\">Declaratie parinte insotitor al clientului minor</div>");
            tempString.AppendLine("<div>Subsemnatul(a) ");
            tempString.AppendLine("<span style=\"font-weight:bold;\">");
            tempString.AppendLine(consentFormMinorModel.LastNameSupervisor + " " + consentFormMinorModel.FirstNameSupervisor);
            tempString.AppendLine("</span>");
            // The accompanying-parent declaration repeats the guardian and minor names, then names
            // the second parent.
            tempString.AppendLine(", in calitate de parinte insotitor, declar pe proprie raspundere ca, pentru evaluarea si interventia terapeutica a copilului nostru minor, ");
            tempString.AppendLine("<span style=\"font-weight:bold;\">");
            tempString.AppendLine(consentFormMinorModel.LastNameMinor + " " + consentFormMinorModel.FirstNameMinor);
            tempString.AppendLine("</span>");
            tempString.AppendLine(", am informat in prealabil si am obtinut acordul celuilalt parinte, ");
            tempString.AppendLine("<span style=\"font-weight:bold;\">");
            // The second parent's names come from the model. If both are blank, the bold span
            // holds just the joining space.
            tempString.AppendLine(consentFormMinorModel.SecondParentLastName + " " + consentFormMinorModel.SecondParentFirstName);
            tempString.AppendLine("</span>");
            tempString.AppendLine(", nerezident/absent/aflat in imposibilitate de prezentare din orice alt motiv, pentru a ma prezenta cu minorul/minora spre evaluare si, eventual, interventie terapeutica de specialitate.");
            tempString.AppendLine("</div>");
            tempString.AppendLine("<br/>");
            // The survey questions insert the owner name from settings, as on the adult form.
            tempString.AppendLine(string.Format("<span style=\"font-weight:bold;\">Cum ati aflat de " + _settingService.GetSettingByKey("generalsettings.owner.name", (string)null) + "?</span>"));
            tempString.AppendLine("<div>");
            tempString.AppendLine(consentFormMinorModel.ResearchAnswer);
            tempString.AppendLine("</div><br/>");
            tempString.AppendLine("<span style=\"font-weight:bold;\">Care este domeniul dvs. de activitate?</span>");
            tempString.AppendLine("<div>");
            tempString.AppendLine(consentFormMinorModel.DomainAnswer);
            tempString.AppendLine("</div><br/>");
            tempString.AppendLine(string.Format("<span style=\"font-weight:bold;\">Ce v-a determinat sa alegeti " + _settingService.GetSettingByKey("generalsettings.owner.name", (string)null) + "?</span>"));
            tempString.AppendLine("<div>");
            tempString.AppendLine(consentFormMinorModel.ChoiceAnswer);
            tempString.AppendLine("</div><br/>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div style=\"font-weight:bold;\">Consimtamant pentru prelucrarea datelor personale in conditiile Regulamentului UE 679/2016 (GDPR Regulamentul General privind Protectia Datelor)</div>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div>In conformitate cu Politica de Confidentialitate,</div>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine(string.Format("<div>Subsemnatul declar ca sunt de acord sa ofer datele mele personale/ ale beneficiarului al carui reprezentant legal sunt " + _settingService.GetSettingByKey("generalsettings.owner.name", (string)null) + ", in conditiile Regulamentului UE 679/2016, in scopul oferirii de catre Clinica a serviciilor medicale, psihologice si psihoterapeutice solicitate, astfel:</div>"));
            tempString.AppendLine("<br/>");

            // Same consent loop as the adult form: an exact string 1 selects the first marker, and
            // any other value selects the second.
            foreach (var item in list.ConsentAttrList)
            {
                tempString.AppendLine("<div>");
                tempString.AppendLine(item.Message);
                tempString.AppendLine("</div>");
                if (item.Bool == "1")
                {
                    tempString.AppendLine("<div>ACORD</div>");
                }
                else
                {
                    tempString.AppendLine("<div>DEZACORD</div>");
                }
                tempString.AppendLine("<br/>");
            }
            tempString.AppendLine("<div>Subsemnatul  mentionez de asemenea ca am fost informat in limbaj concis, usor de inteles si clar, cu privire la urmatoarele drepturi pe care le am referitor la datele personale oferite:</div>");
            tempString.AppendLine("<div>- de a-mi retrage acest consimtamant in orice moment, situatie in care Clinica isi rezerva dreptul de a suspenda acordarea serviciilor sale;</div>");
            tempString.AppendLine("<div>- de a solicita Clinicii acces la datele mele personale aflate in posesia acesteia;</div>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div>Data: ");
            tempString.AppendLine(consentFormMinorModel.FormDate);
            tempString.AppendLine("</div>");
            tempString.AppendLine("<br/>");
            tempString.AppendLine("<div>Date de identificare PDF: </div>");
            // The generation stamp uses the current time and the work context's customer, not the
            // guardian or the minor.
            tempString.AppendLine("<div>Data/Ora: ");
            tempString.AppendLine(_dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc).ToString());
            tempString.AppendLine("</div>");
            tempString.AppendLine("<div>Adresa IP: ");
            tempString.AppendLine(_workContext.CurrentCustomer.LastIpAddress);
            tempString.AppendLine("</div>");
            tempString.AppendLine("<div>E-mail: ");
            tempString.AppendLine(_workContext.CurrentCustomer.Email);
            tempString.AppendLine("</div>");
            tempString.AppendLine("</div>");

            // Same inline conversion as the adult form: writer attached before Open, bytes taken
            // after Close.
            StringReader sr = new StringReader(tempString.ToString());
            Document pdfDoc = new Document(PageSize.A4, 50f, 50f, 20f, 20f);
            HTMLWorker htmlparser = new HTMLWorker((IDocListener)pdfDoc);
            MemoryStream memoryStream = new MemoryStream();
            PdfWriter.GetInstance(pdfDoc, (Stream)memoryStream);
            pdfDoc.Open();
            htmlparser.Parse((TextReader)sr);
            pdfDoc.Close();
            byte[] bytes = memoryStream.ToArray();
            memoryStream.Close();
            return bytes;
        }
    }
}

/*
 * Fills a caller-supplied list of Token name/value pairs for PDF templates of clinic documents:
 * clinic details, proforma invoice numbering, patient, consultation, doctor and questionnaire
 * content. Each Add method only appends to the list and returns nothing, so the caller chooses
 * which groups go in and in what order. Values come from the current store and work context,
 * stored settings and lookup services. Most patient, consultation and doctor tokens become null
 * when the entity passed in is null. Questionnaire answers are built into one HTML fragment that
 * becomes a single body token.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Albelio.Core;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Core.Domain.Stores;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Questionnaire;

namespace Albelio.Services.Common
{
    /// <summary>
    /// Holds no state between calls apart from the injected services and settings, so one instance
    /// can fill several token lists in turn.
    /// </summary>
    public class DocumentPdfTokenProvider : IDocumentPdfTokenProvider
    {
        private readonly ISettingService _settingService;
        private readonly ICountryService _countryService;
        private readonly IStateProvinceService _stateProvinceService;
        private readonly IQuestionnaireService _questionnaireService;
        private readonly ILocalizationService _localizationService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private ICustomerService _customerService;

        /// <summary>
        /// Supplies the two flags that decide whether questionnaire section names and descriptions
        /// are written into report and document bodies.
        /// </summary>
        private readonly OnlinePractitionerSettings _onlinePractitionerSettings;

        private readonly IStoreContext _storeContext;
        private readonly IWorkContext _workContext;

        public DocumentPdfTokenProvider(ISettingService settingService,
            ICountryService countryService,
            IStateProvinceService stateProvinceService,
            IQuestionnaireService questionnaireService,
            ILocalizationService localizationService,
            IDateTimeHelper dateTimeHelper,
            ICustomerService customerService,
            OnlinePractitionerSettings onlinePractitionerSettings,
            IStoreContext storeContext,
            IWorkContext workContext)
        {
            _settingService = settingService;
            _countryService = countryService;
            _stateProvinceService = stateProvinceService;
            _questionnaireService = questionnaireService;
            _localizationService = localizationService;
            _dateTimeHelper = dateTimeHelper;
            _customerService = customerService;
            _onlinePractitionerSettings = onlinePractitionerSettings;
            _storeContext = storeContext;
            _workContext = workContext;
        }

        /// <summary>
        /// Store fields win over general owner settings where both exist: name and address fall
        /// back to the owner settings only when the store value is null or whitespace.
        /// </summary>
        public void AddClinicTokens(List<Token> tokens, string logopath)
        {
            // The localized store name is read twice, once for the test and once for the value; a
            // blank localized name gives the owner name setting instead.
            var clinicName = !string.IsNullOrWhiteSpace(_storeContext.CurrentStore.GetLocalized(x => x.Name))
                ? _storeContext.CurrentStore.GetLocalized(x => x.Name)
                : _settingService.GetSettingByKey<string>("generalsettings.owner.name");

            tokens.Add(new Token("Clinic.ContactName", clinicName));
            tokens.Add(new Token("Clinic.ContactEmail", _settingService.GetSettingByKey<string>("generalsettings.owner.contact.email")));
            tokens.Add(new Token("Clinic.ContactPhone", _settingService.GetSettingByKey<string>("generalsettings.owner.contact.phonenumber")));
            var address = !string.IsNullOrWhiteSpace(_storeContext.CurrentStore.CompanyAddress)
                ? _storeContext.CurrentStore.CompanyAddress
                : _settingService.GetSettingByKey<string>("generalsettings.owner.address");

            tokens.Add(new Token("Clinic.Address", address));
            // Without a county id on the store the token is a dash; otherwise the state or
            // province record supplies the name.
            var state = _storeContext.CurrentStore.CompanyStateProvinceId == null ? "-" : _stateProvinceService.GetStateProvinceById((int)_storeContext.CurrentStore.CompanyStateProvinceId).Name;
            tokens.Add(new Token("Clinic.County", state));
            tokens.Add(new Token("Clinic.URL", _settingService.GetSettingByKey<string>("generalsettings.owner.site")));
            // The logo path goes straight into an img tag with a fixed 180 by 65 pixel size, so
            // the template receives ready-made HTML and not a bare path.
            tokens.Add(new Token("Header.Image.Logo", "<img src='" + logopath + "' alt='Header Logo' width='180px' height='65px' />"));
            tokens.Add(new Token("Clinic.RegistryNo", _storeContext.CurrentStore.RegistryNo));
            tokens.Add(new Token("Clinic.CUI", _storeContext.CurrentStore.CUI));
            tokens.Add(new Token("Clinic.IBAN", _storeContext.CurrentStore.IBAN));
            tokens.Add(new Token("Clinic.Bank", _storeContext.CurrentStore.Bank));
            // With the "#.##" format a value of 0 gives an empty string and 200.5 gives "200.5"; a
            // null value leaves the token null.
            tokens.Add(new Token("Clinic.SocialCapital", _storeContext.CurrentStore.SocialCapital?.ToString("#.##")));
            tokens.Add(new Token("Clinic.VAT", _storeContext.CurrentStore.CompanyVat?.ToString("#.##")));
            // The currency code comes from the working currency of the current request context,
            // not from the store.
            tokens.Add(new Token("Clinic.DefaultCurrency", _workContext.WorkingCurrency.CurrencyCode));
        }

        /// <summary>
        /// Works out the number the next proforma invoice would get. It only reads settings and
        /// does not store the number back.
        /// </summary>
        public void AddProformaInvoiceTokens(List<Token> tokens)
        {
            var proformaInvoiceLatestNumber = _settingService.GetSettingByKey<int>("customersettings.ProformaInvoiceLatestNumber");
            // Example: a latest number of 41 gives 42. A latest number of 0 or less means none has
            // been issued yet, so the configured first number is used as it is.
            var invoiceNumber = proformaInvoiceLatestNumber > 0 ? proformaInvoiceLatestNumber + 1
                    : _settingService.GetSettingByKey<int>("customersettings.ProformaInvoiceFirstNumber");

            tokens.Add(new Token("ProformaInvoice.No", invoiceNumber.ToString("")));

            // The date is the current moment converted to the user's time zone, so a document
            // produced near midnight UTC can show the user's local day.
            var createdOn = _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc);
            tokens.Add(new Token("ProformaInvoice.Date", createdOn.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// A null customer still adds every token up to the city, with null values; the legal
        /// supervisor token is added only for a real customer.
        /// </summary>
        public void AddPatientTokens(List<Token> tokens, Customer customer)
        {
            tokens.Add(new Token("Patient.ID", customer?.Id.ToString()));
            tokens.Add(new Token("Patient.FullName", customer?.FullName));
            tokens.Add(new Token("Patient.FirstName", customer?.FirstName));
            tokens.Add(new Token("Patient.LastName", customer?.LastName));
            tokens.Add(new Token("Patient.PersonalIdentificationNumber", customer?.PIN));
            tokens.Add(new Token("Patient.Phone", customer?.GetAttribute<string>(SystemCustomerAttributeNames.Phone)));
            tokens.Add(new Token("Patient.Email", customer?.Email));

            var dob = customer?.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth);
            // A missing date of birth gives "-" for both the date and the age, so the template
            // never shows an empty field for these two.
            tokens.Add(new Token("Patient.DateOfBirth", dob?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? "-"));
            tokens.Add(new Token("Patient.Age", dob != null ? CommonHelper.GetAgeFromBirthDay(((DateTime)dob)).ToString() : "-"));

            // The country and county come from ids stored as customer attributes, and the display
            // name is the localized one.
            var country = customer != null ? _countryService.GetCountryById(customer.GetAttribute<int>(SystemCustomerAttributeNames.CountryId)) : null;
            tokens.Add(new Token("Patient.Country", country?.GetLocalized(x => x.Name)));

            var state = customer != null ? _stateProvinceService.GetStateProvinceById(customer.GetAttribute<int>(SystemCustomerAttributeNames.StateProvinceId)) : null;
            tokens.Add(new Token("Patient.County", state?.GetLocalized(x => x.Name)));

            tokens.Add(new Token("Patient.City", customer?.GetAttribute<string>(SystemCustomerAttributeNames.City)));


            //legal supervisor

            if (customer != null)
            {
                var legalSupervisor = _customerService.GetLegalSupervisorByRepresentedCustomerId(customer.Id);
                // When no legal supervisor is found both parts are empty, and the token holds just
                // the single space between them.
                var legalSupervisorFullName = $"{legalSupervisor?.FirstName} {legalSupervisor?.LastName}";
                tokens.Add(new Token("Patient.LegalSupervisor.FullName", legalSupervisorFullName));
            }

        }

        /// <summary>
        /// A null consultation gives null values for the detail and cost tokens, and the group-type
        /// token is left out.
        /// </summary>
        public void AddConsultationTokens(List<Token> tokens, Consultation consultation)
        {
            // The constant 100 is used as the percentage base in the VAT split below.
            decimal VatCost = 100;
            tokens.Add(new Token("Consultation.ID", consultation?.Id.ToString()));
            tokens.Add(new Token("Consultation.AppointmentDate", consultation?.DoctorAppointment.AppointmentDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)));
            // The hour is taken from the first appointment interval only; the colon is escaped so
            // the format writes it literally.
            tokens.Add(new Token("Consultation.AppointmentHour", consultation?.DoctorAppointment.AppointmentIntervals.FirstOrDefault()?.StartHour.ToString(@"hh\:mm")));
            tokens.Add(new Token("Consultation.Duration", $"{consultation?.ChosenDoctorConsultationType.Duration}"));
            tokens.Add(new Token("Consultation.ServiceName", consultation?.ChosenDoctorConsultationType.Title));
            tokens.Add(new Token("Consultation.SpecialtyName", consultation?.ChosenDoctorConsultationType?.OnlineNutritionistTopicMapping?.OnlineNutritionistTopic?.Name));
            tokens.Add(new Token("Consultation.Reason", consultation?.ConsultationReason));

            if (consultation != null)
            {
                // Non-group consultations get an empty string, so the placeholder disappears from
                // the template instead of showing a label.
                tokens.Add(new Token("IfIsGroupService.Consultation.Type",
                    consultation.IsGroupConsultation ?
                    _localizationService.GetResource("MedicalReport.Consultation.Type.GroupConsultation") :
                    ""));
            }

            // A store with no VAT rate counts as 0 percent, so the net cost then equals the final
            // cost.
            var vat = (_storeContext.CurrentStore.CompanyVat ?? 0);

            // The final cost is treated as VAT-inclusive. Example: final 119 and VAT 19 give 119 ×
            // 100 / 119 = 100 net, and 19 is reported as the VAT part.
            var vatValue = consultation?.FinalCost * VatCost;
            var finalNoVatCost = vatValue / (100 + vat);


            // The "0.##" format keeps at least one digit, so a free consultation shows "0" and not
            // an empty string.
            tokens.Add(new Token("Consultation.FinalCost", consultation?.FinalCost.ToString("0.##")));
            tokens.Add(new Token("Consultation.FinalNoVatCost", finalNoVatCost?.ToString("0.##")));
            tokens.Add(new Token("Consultation.VatCost", (consultation?.FinalCost - finalNoVatCost)?.ToString("0.##")));
        }

        /// <summary>
        /// The signature and profile picture are passed in as paths already resolved by the caller;
        /// this method only places them into tokens.
        /// </summary>
        public void AddDoctorTokens(List<Token> tokens, OnlineNutritionist doctor, string signature, string profilePicture)
        {
            tokens.Add(new Token("Doctor.FirstName", doctor?.FirstName));
            tokens.Add(new Token("Doctor.LastName", doctor?.LastName));
            tokens.Add(new Token("Doctor.FullName", doctor?.FullName));

            // The professional title is looked up only when the doctor has a title id; otherwise
            // the token is an empty string, not null.
            var professionalTitle = doctor != null && doctor.ProfessionalTitleId != null ? doctor.ProfessionalTitle.GetLocalized(x => x.Title) : "";
            tokens.Add(new Token("Doctor.Title", professionalTitle));

            // Doctor.Signature holds a sized img tag, while SignatureNoDimensions below gives the
            // raw path so a template can build its own markup.
            tokens.Add(new Token("Doctor.Signature",
                !string.IsNullOrWhiteSpace(signature) ? "<img src='" + signature + "' alt='Doctor Signature' width = '180px' height = '65px' />" : ""));

            tokens.Add(new Token("Doctor.SignatureNoDimensions", signature ?? ""));

            tokens.Add(new Token("Doctor.ProfilePicture", profilePicture ?? ""));
        }

        /// <summary>
        /// Builds an HTML body by walking the sections of the questionnaire template and, inside
        /// each section, its questions, matching every question to the saved answers by both
        /// question id and section id. The template type decides which setting controls the section
        /// headings and which token names are used.
        /// </summary>
        public void AddQuestionnaireContentTokens(List<Token> tokens, MedicalDocumentModel medicalDocumentModel,
            PdfTemplateType templateType)
        {
            // The date tokens show when the PDF is generated, in user time, and not when the
            // answers were saved.
            var createdOn = _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc);

            QuestionnaireHeader questionnaireHeader = null;
            var questionnaireBodyBuilder = new StringBuilder();

            // With no model the header stays null and the body empty, yet the date tokens below
            // are still added.
            if (medicalDocumentModel != null)
            {
                questionnaireHeader = _questionnaireService.GetQuestionnaireById(medicalDocumentModel.QuestionnaireTemplateId);

                foreach (var section in _questionnaireService.GetQuestionnaireSectionsByQuestionnaireId(medicalDocumentModel.QuestionnaireTemplateId))
                {
                    if (!string.IsNullOrEmpty(section.SectionName))
                    {
                        // Report and document bodies use separate settings, so a heading can
                        // appear in one kind of PDF and not the other.
                        if (templateType == PdfTemplateType.MedicalReport)
                        {
                            if (_onlinePractitionerSettings.ShowTitleAndDescriptionInPDF)
                            {
                                questionnaireBodyBuilder.Append($@"<br/><p><b>{section.SectionName}</b></p>");
                            }
                        }

                        if (templateType == PdfTemplateType.MedicalDocument)
                        {
                            if (_onlinePractitionerSettings.MedicalDocumentsShowSectionNameAndDescriptionInPDF)
                            {
                                questionnaireBodyBuilder.Append($@"<br/><p><b>{section.SectionName}</b></p>");
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(section.Description))
                    {
                        if (templateType == PdfTemplateType.MedicalReport)
                        {
                            if (_onlinePractitionerSettings.ShowTitleAndDescriptionInPDF)
                            {
                                questionnaireBodyBuilder.Append($@"<p><b>{section.Description}</b></p>");
                            }
                        }

                        if (templateType == PdfTemplateType.MedicalDocument)
                        {
                            if (_onlinePractitionerSettings.MedicalDocumentsShowSectionNameAndDescriptionInPDF)
                            {
                                questionnaireBodyBuilder.Append($@"<p><b>{section.Description}</b></p>");
                            }
                        }
                    }

                    foreach (var question in _questionnaireService.GetQuestionsBySectionId(section.Id))
                    {
                        questionnaireBodyBuilder.Append($@"<br/>{question.GetLocalized(q => q.QuestionText)}");
                        // The answers query is deferred and is evaluated again by each Any, Count
                        // and FirstOrDefault call below.
                        var answers =
                        medicalDocumentModel?.MedicalReportAnswers?.Where(
                            a => a.QuestionId == question.Id && a.SectionId == section.Id);

                        // A question with no saved answer still gets its text followed by a dash,
                        // so every question of the template appears in the body.
                        if (answers == null || !answers.Any())
                        {
                            questionnaireBodyBuilder.Append("<p>-</p>");
                            continue;
                        }

                        // A single free-text answer is written as a paragraph of its own: the
                        // input is trimmed and HTML-encoded, then both Windows and Unix line
                        // breaks become br tags.
                        if (answers.Count() == 1 && answers.FirstOrDefault().IsText)
                        {
                            questionnaireBodyBuilder.Append(
                                $@"<p>{WebUtility.HtmlEncode(answers.FirstOrDefault().UserInput?.Trim())?.Replace("\r\n", "<br />").Replace("\n", "<br />")}</p>");
                            continue;
                        }

                        // Choice answers become bullet lines of the localized answer text,
                        // followed by the user's encoded input after a colon when there is any.
                        foreach (var answer in answers)
                        {
                            questionnaireBodyBuilder.Append(
                                $@"<p>• {answer.QuestionAnswer.GetLocalized(a => a.AnswerText)}{(!string.IsNullOrEmpty(answer.UserInput) ? $": {WebUtility.HtmlEncode(answer.UserInput?.Trim())?.Replace("\r\n", "<br />").Replace("\n", "<br />")}" : "</p>")}");
                        }
                    }
                }
            }

            // Only the two template types have cases; any other type gets no tokens from this
            // method even though the body was built.
            switch (templateType)
            {
                case PdfTemplateType.MedicalReport:
                    {
                        tokens.Add(new Token("MedicalReport.QuestionnaireDescription", questionnaireHeader?.GetLocalized(q => q.Description)));
                        tokens.Add(new Token("MedicalReport.Date", createdOn.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)));
                        tokens.Add(new Token("MedicalReport.DateAndTime", createdOn.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)));
                        tokens.Add(new Token("MedicalReport.Body", questionnaireBodyBuilder.ToString()));
                        break;
                    }

                case PdfTemplateType.MedicalDocument:
                    {
                        // Only documents get a questionnaire title token; reports receive just the
                        // description, date and body.
                        tokens.Add(new Token("MedicalDocument.QuestionnaireTitle", questionnaireHeader?.GetLocalized(q => q.QuestionnaireName)));
                        tokens.Add(new Token("MedicalDocument.QuestionnaireDescription", questionnaireHeader?.GetLocalized(q => q.Description)));
                        tokens.Add(new Token("MedicalDocument.Date", createdOn.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)));
                        tokens.Add(new Token("MedicalDocument.DateAndTime", createdOn.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)));
                        tokens.Add(new Token("MedicalDocument.Body", questionnaireBodyBuilder.ToString()));
                        break;
                    }
            }

        }
    }
}

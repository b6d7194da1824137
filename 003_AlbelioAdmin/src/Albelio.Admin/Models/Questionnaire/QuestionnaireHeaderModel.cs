/*
 * Edit model for a questionnaire header. It holds the name, type, description and HTML patient
 * consent, plus flags for showing it by default on appointments and requiring it before a
 * consultation. It also has an optional issue obligation type and active and blocked flags. The
 * associated specialties and doctors are kept as strings, with a flag telling whether any exist.
 * The dropdown options and per-language texts live in lists that the constructor starts empty, and
 * QuestionnaireHeaderValidator validates the model through FluentValidation.
 */
using FluentValidation.Attributes;
using Albelio.Admin.Validators.Questionnaires;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Albelio.Admin.Models.Questionnaire
{
    [Validator(typeof(QuestionnaireHeaderValidator))]
    public class QuestionnaireHeaderModel : BaseAlbelioEntityModel, ILocalizedModel<QuestionnaireHeaderLocalizedModel>
    {
        public QuestionnaireHeaderModel()
        {
            AvailableQuestionnaireTypes = new List<SelectListItem>();
            AvailableIssueObligationTypes = new List<SelectListItem>();
            Locales = new List<QuestionnaireHeaderLocalizedModel>();
        }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Create.QuestionnaireName")]
        public string QuestionnaireName { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Create.QuestionnaireTypeId")]
        public int QuestionnaireTypeId { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.Description")]
        public string Description { get; set; }

        /// <summary>
        /// HTML is allowed in the posted consent text, both here and in the per-language copy.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.PatientConsent")]
        [AllowHtml]
        public string PatientConsent { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.ShowDefaultToAppointment")]
        public bool ShowDefaultToAppointment { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.RequiredBeforeConsultation")]
        public bool RequiredBeforeConsultation { get; set; }

        /// <summary>
        /// Nullable, so a questionnaire can have no obligation type; the value is chosen from
        /// AvailableIssueObligationTypes.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Questionnaire.IssueObligationTypeId")]
        public int? IssueObligationTypeId { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.IsActive")]
        public bool IsActive { get; set; }

        /// <summary>
        /// These are plain strings, unlike the id lists in
        /// QuestionnaireSpecialtyDoctorAssociationModel, so they hold text rather than ids.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Questionnaire.SpecialtyDoctors.Specialties")]
        public string SpecialtiesAssociated { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SpecialtyDoctors.Doctors")]
        public string DoctorsAssociated { get; set; }
        public bool HasSpecialtiesDoctorsAssociated { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.IsBlocked")]
        public bool IsBlocked { get; set; }

        /// <summary>
        /// A nullable UTC timestamp; it is null until a value is assigned.
        /// </summary>
        public DateTime? FinishDuringConsultationDateUTC { get; set; }
        public List<SelectListItem> AvailableQuestionnaireTypes { get; set; }
        public List<SelectListItem> AvailableIssueObligationTypes { get; set; }
        public IList<QuestionnaireHeaderLocalizedModel> Locales { get; set; }
    }
    /// <summary>
    /// One language's name, description and HTML consent text, identified by LanguageId.
    /// </summary>
    public class QuestionnaireHeaderLocalizedModel : ILocalizedModelLocal
    {
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Create.QuestionnaireName")]
        public string QuestionnaireName { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.Description")]
        public string Description { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.PatientConsent")]
        [AllowHtml]
        public string PatientConsent { get; set; }
    }
}

/*
 * Holds the values for the medical evaluation report form on top of the five inherited clinic
 * fields. Most parts come as a pair: a property ending in Label holds the caption, and the
 * property with the same stem holds the value. This lets caption and content be set separately.
 * Every member is a plain string.
 */
namespace Albelio.Data.Models.MedicalDocumentsTemplatesModels
{
    /// <summary>
    /// Represents the fields of the medical evaluation report PDF form
    /// </summary>
    public partial class MedicalEvaluationReportTemplateModel : MedicalDocumentTemplateModel
    {
        /// <summary>
        /// Caption properties start here and run through SignatureLabel; the values follow from
        /// PatientFullName on.
        /// </summary>
        public string DocumentTitle { get; set; }
        public string PatientFullNameLabel { get; set; }
        public string PatientBirthDateLabel { get; set; }
        public string PatientCityLabel { get; set; }
        public string PatientIdLabel { get; set; }
        public string PatientEmailLabel { get; set; }
        public string ReasonMedicalHistoryLabel { get; set; }
        public string PersonalPathologicalHistoryLabel { get; set; }
        public string CurrentTreatmentLabel { get; set; }
        public string KnownAllergiesLabel { get; set; }
        public string ClinicalExamLabel { get; set; }
        public string ParaclinicalInvestigationsLabel { get; set; }
        public string StageDiagnosisLabel { get; set; }
        public string RecommendationsLabel { get; set; }
        public string OtherMentionsLabel { get; set; }
        public string ConsultationDateLabel { get; set; }
        public string SignatureLabel { get; set; }
        public string PatientFullName { get; set; }
        public string PatientBirthDate { get; set; }
        public string PatientCity { get; set; }
        public string PatientId { get; set; }
        public string PatientEmail { get; set; }
        public string ReasonMedicalHistory { get; set; }
        public string PersonalPathologicalHistory { get; set; }
        public string CurrentTreatment { get; set; }
        public string KnownAllergies { get; set; }
        public string ClinicalExam { get; set; }
        public string ParaclinicalInvestigations { get; set; }
        public string StageDiagnosis { get; set; }
        public string Recommendations { get; set; }
        public string OtherMentions { get; set; }
        /// <summary>
        /// DocumentDate and ConsultationDate are plain strings, already formatted by whatever fills
        /// the model; DocumentDate has no caption property of its own.
        /// </summary>
        public string DocumentDate { get; set; }
        public string ConsultationDate { get; set; }
    }
}

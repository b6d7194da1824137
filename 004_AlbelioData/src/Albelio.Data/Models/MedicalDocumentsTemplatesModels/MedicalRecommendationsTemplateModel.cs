/*
 * Holds the values for the medical recommendations form on top of the inherited clinic fields;
 * unlike the other templates, it has no caption properties, only values, all as text.
 */
namespace Albelio.Data.Models.MedicalDocumentsTemplatesModels
{
    /// <summary>
    /// Represents the fields of the medical recommendations PDF form
    /// </summary>
    public partial class MedicalRecommendationsTemplateModel : MedicalDocumentTemplateModel
    {
        public string DoctorName { get; set; }
        public string PatientFullName { get; set; }
        public string PatientBirthDate { get; set; }
        public string PatientPIN { get; set; }
        public string ConsultationDate { get; set; }
        public string PatientId { get; set; }
        /// <summary>
        /// Both the patient id and the consultation id are strings here.
        /// </summary>
        public string ConsultationId { get; set; }
        public string ReasonMedicalHistory { get; set; }
        public string PatientDiagnostic { get; set; }
        public string ClinicalExam { get; set; }
        public string RecommendedTreatment { get; set; }
    }
}

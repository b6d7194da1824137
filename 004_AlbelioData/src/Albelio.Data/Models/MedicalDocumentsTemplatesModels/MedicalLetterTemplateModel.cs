/*
 * Holds the values for the medical letter form on top of the inherited clinic fields. It has a
 * caption property ending in Label for each part, then the patient, diagnostic, observation and
 * practitioner values as text.
 */
namespace Albelio.Data.Models.MedicalDocumentsTemplatesModels
{
    /// <summary>
    /// Represents the fields of the medical letter PDF form
    /// </summary>
    public partial class MedicalLetterTemplateModel : MedicalDocumentTemplateModel
    {
        public string DocumentTitle { get; set; }
        public string InAttentionOfLabel { get; set; }
        public string RegardingThePatientLabel { get; set; }
        public string PatientDiagnosticLabel { get; set; }
        public string PractitionerNameLabel { get; set; }
        public string DocumentDateLabel { get; set; }
        public string PatientFullNameLabel { get; set; }
        public string PatientBirthDateLabel { get; set; }
        public string PatientCityLabel { get; set; }
        public string PatientIdLabel { get; set; }
        public string ObservationsLabel { get; set; }
        public string SignatureLabel { get; set; }
        /// <summary>
        /// Value properties start here; ConsultationDate has no matching caption, unlike
        /// DocumentDate.
        /// </summary>
        public string PatientFullName { get; set; }
        public string PatientBirthDate { get; set; }
        public string PatientCity { get; set; }
        public string PatientId { get; set; }
        public string PatientDiagnostic { get; set; }
        public string Observations { get; set; }
        public string PractitionerName { get; set; }
        public string DocumentDate { get; set; }
        public string ConsultationDate { get; set; }
    }
}

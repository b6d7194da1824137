/*
 * Holds the values for the medical prescription form on top of the inherited clinic fields.
 * Caption properties ending in Label come first, then the patient's name, gender, age, address and
 * diagnosis, the prescription text, the practitioner and the dates.
 */
namespace Albelio.Data.Models.MedicalDocumentsTemplatesModels
{
    /// <summary>
    /// Represents the fields of the medical prescription PDF form
    /// </summary>
    public partial class MedicalRecipeTemplateModel : MedicalDocumentTemplateModel
    {
        public string DocumentTitle { get; set; }
        public string PatientLastNameLabel { get; set; }
        public string PatientFirstNameLabel { get; set; }
        public string PatientGenderLabel { get; set; }
        public string PatientAgeLabel { get; set; }
        public string PatientDiagnosticLabel { get; set; }
        public string PatientRpLabel { get; set; }
        public string PractitionerNameLabel { get; set; }
        public string DocumentDateLabel { get; set; }
        public string PatientFullNameLabel { get; set; }
        public string PatientCityLabel { get; set; }
        public string PatientAddressLabel { get; set; }
        public string PatientCountyLabel { get; set; }
        public string SignatureLabel { get; set; }
        /// <summary>
        /// Values start here; every one is a string, age included, so numbers and dates arrive
        /// already formatted.
        /// </summary>
        public string PatientLastName { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientGender { get; set; }
        public string PatientCity { get; set; }
        public string PatientAddress { get; set; }
        public string PatientCounty { get; set; }
        public string PatientAge { get; set; }
        public string PatientDiagnostic { get; set; }
        public string MedicalPrescription { get; set; }
        public string PractitionerName { get; set; }
        public string DocumentDate { get; set; }
        public string ConsultationDate { get; set; }
    }
}

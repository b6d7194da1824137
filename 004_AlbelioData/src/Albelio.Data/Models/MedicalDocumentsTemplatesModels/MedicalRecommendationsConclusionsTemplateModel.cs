/*
 * Holds the values for the recommendations and conclusions form on top of the inherited clinic
 * fields: three captions, then the patient info, observations, practitioner and dates as text.
 */
namespace Albelio.Data.Models.MedicalDocumentsTemplatesModels
{
    /// <summary>
    /// Represents the fields of the recommendations and conclusions PDF form
    /// </summary>
    public partial class MedicalRecommendationsConclusionsTemplateModel : MedicalDocumentTemplateModel
    {
        public string DocumentTitle { get; set; }
        public string RegardingThePatientLabel { get; set; }
        public string PractitionerNameLabel { get; set; }
        public string DocumentDateLabel { get; set; }
        /// <summary>
        /// The patient is one free-text block here, not split into fields.
        /// </summary>
        public string PatientInfo { get; set; }
        public string Observations { get; set; }
        public string PractitionerName { get; set; }
        public string DocumentDate { get; set; }
        public string ConsultationDate { get; set; }
    }
}

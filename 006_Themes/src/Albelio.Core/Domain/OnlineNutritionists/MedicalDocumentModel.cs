using System.Collections.Generic;
using Albelio.Core.Domain.Questionnaire;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents what a medical document is generated from: the patient, the consultation, the specialist, the
    /// questionnaire and its answers, and the texts the specialist wrote
    /// </summary>
    public partial class MedicalDocumentModel
    {
        public int PatientId { get; set; }

        public int? ConsultationId { get; set; }

        public int? FromDoctorId { get; set; }

        public int QuestionnaireTemplateId { get; set; }

        public List<QuestionnaireResponseDetail> MedicalReportAnswers { get; set; }

        public string Diagnosis { get; set; }

        public string LetterContent { get; set; }

        public string ReasonMedicalHistory { get; set; }

        public string PersonalPathologicalHistory { get; set; }

        public string MedicalTreatment { get; set; }

        public string KnownAlergies { get; set; }

        public string ClinicalExam { get; set; }

        public string ParaclinicalInvestigations { get; set; }

        public string OtherMentions { get; set; }
    }
}

/*
 * Numbers the kinds of questionnaire with stored values from 1 to 10.
 */
namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Questionnaire types
    /// </summary>
    public enum QuestionnaireTypes
    {
        Consultation = 1,
        General_Patient = 2,
        GeneralPatientQuestionnaire = 3,
        /// <summary>
        /// Medical_Report (4) and MedicalReport (5) are separate members, so each spelling stores a
        /// different number.
        /// </summary>
        Medical_Report = 4,
        MedicalReport = 5,
        MedicalDocument = 6,
        NutritionType = 7,
        RecurrentQuestionnaire = 8,
        SpecialtyDoctorQuestionnaire = 9,
        Wellness = 10
    }
}

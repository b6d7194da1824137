namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// The status a list of questionnaires is filtered by
    /// </summary>
    public enum QuestionnaireStatus
    {
        Active = 1,
        Inactive = 2
    }
}

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// The status a list of questions is filtered by
    /// </summary>
    public enum QuestionStatus
    {
        Active = 1,
        Inactive = 2
    }
}

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Whether an answer is required
    /// </summary>
    public enum IssueObligationTypes
    {
        Required = 1,
        Optional = 2
    }
}

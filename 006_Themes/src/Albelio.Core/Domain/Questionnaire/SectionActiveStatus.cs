namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// The status a list of sections is filtered by
    /// </summary>
    public enum SectionActiveStatus
    {
        All = 0,
        Active = 1,
        Inactive = 2
    }
}

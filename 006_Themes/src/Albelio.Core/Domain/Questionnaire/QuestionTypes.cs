/*
 * Lists the question types, numbered from 1.
 */
namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Question types
    /// </summary>
    public enum QuestionTypes
    {
        Text = 1,
        Numeric = 2,
        Enum = 3,
        MultiChoice = 4
    }
}

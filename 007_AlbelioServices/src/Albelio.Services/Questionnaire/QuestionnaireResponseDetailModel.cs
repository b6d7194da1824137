namespace Albelio.Services.Questionnaire
{
    /// <summary>
    /// Represents an answer given to a question
    /// </summary>
    public partial class QuestionnaireResponseDetailModel
    {
        public int SectionId { get; set; }

        public int QuestionId { get; set; }

        public int AnswerId { get; set; }

        public string UserInput { get; set; }

        public bool IsText { get; set; }

        public bool IsChecked { get; set; }
    }
}

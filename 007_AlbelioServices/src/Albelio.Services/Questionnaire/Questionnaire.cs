/*
 * Plain data models that carry a questionnaire and its answers. Questionnaire holds sections, each
 * section holds questions, and each question holds its answer options, together with consent,
 * consultation and participant data for drop-downs. SimpleQuestionnaireModel is a lighter summary
 * whose questions are flattened into OrderedQuestionsListItem rows. RecurrentQuestionnaireAnswers
 * groups response details under one answered date. No type here has methods beyond constructors,
 * so which lists start out non-null depends on the constructor used.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Core.Domain.Questionnaire;

namespace Albelio.Services.Questionnaire
{
    /// <summary>
    /// One flattened row per question, repeating its section's id and name so the row stands alone
    /// without the nested section structure.
    /// </summary>
    public class OrderedQuestionsListItem
    {
        public int SectionId { get; set; }
        public string SectionName { get; set; }
        public int QuestionId { get; set; }
        public string QuestionText { get; set; }
    }

    public class Questionnaire
    {
        /// <summary>
        /// Leaves QuestionnaireSections, DropDownConsultations and ConsultationParticipants null,
        /// so code that creates a Questionnaire this way must assign them before adding items or
        /// reading them.
        /// </summary>
        public Questionnaire() { }

        /// <summary>
        /// Starts every collection empty and creates an empty consultation drop-down, so callers
        /// can add sections and participants straight away.
        /// </summary>
        public Questionnaire(bool displayInConsultationRoom)
        {
            QuestionnaireSections = new List<QuestionnaireSection>();
            DisplayInConsultationRoom = displayInConsultationRoom;
            DropDownConsultations = new QuestionnaireConsultations();
            ConsultationParticipants = new List<SelectListItem>();
        }

        public int QuestionnaireResponseHeaderId { get; set; }
        public int QuestionnaireHeaderId { get; set; }
        public string QuestionnaireName { get; set; }
        public string Description { get; set; }
        public int IssueObligationTypeId { get; set; }
        public bool NotAnswered { get; set; }
        public bool IsEditable { get; set; }
        public string ConsentDescription { get; set; }
        public bool ConsentAccepted { get; set; }
        public string UpdatedOn { get; set; }
        public string CompletedBy { get; set; }
        public int ConsultationId { get; set; }
        /// <summary>
        /// Nullable, so a third state, null, exists besides true and false, and readers must handle
        /// it.
        /// </summary>
        public bool? IsCurrentDoctorMainDoctor { get; set; }
        public string MainSpecialistName { get; set; }
        public int AllowedDoctorCustomerId { get; set; }
        public bool ForGroupConsultation { get; set; }
        /// <summary>
        /// Kept as a plain int; nothing in this class ties it to an entry in
        /// ConsultationParticipants or checks that it matches one.
        /// </summary>
        public int SelectedParticipantId { get; set; }
        public List<SelectListItem> ConsultationParticipants { get; set; }
        public DateTime? ConsultationDate { get; set; }
        public bool DisplayInConsultationRoom { get; set; }
        public bool ShowObligationWarnings { get; set; }
        public int TextFieldsMaxLength { get; set; }
        public string QuestionnaireTypeName { get; set; }
        public bool HasAnyAnswers { get; set; }
        public List<QuestionnaireSection> QuestionnaireSections { get; set; }
        public QuestionnaireConsultations DropDownConsultations { get; set; }
    }

    public class QuestionnaireConsultations
    {
        /// <summary>
        /// Ensures LastConsultations is an empty list rather than null for every new instance;
        /// SelectedConsultationId starts at zero.
        /// </summary>
        public QuestionnaireConsultations()
        {
            LastConsultations = new List<SelectListItem>();
        }

        public int SelectedConsultationId { get; set; }
        public List<SelectListItem> LastConsultations { get; set; }
    }

    public class QuestionnaireQuestion
    {
        public QuestionnaireQuestion()
        {
            // QuestionAnswers starts empty, so a question built here can be enumerated even when
            // it has no answer options.
            QuestionAnswers = new List<QuestionnaireQuestionAnswer>();
        }

        public int Id { get; set; }
        public string TitleText { get; set; }
        public string QuestionText { get; set; }
        public bool IsRequired { get; set; }
        public bool IsSingleLine { get; set; }
        public QuestionTypes QuestionType { get; set; }
        public List<QuestionnaireQuestionAnswer> QuestionAnswers { get; set; }
    }

    public class QuestionnaireQuestionAnswer
    {
        public int Id { get; set; }
        public string AnswerText { get; set; }
        public string UserInputLabel { get; set; }
        public bool HasUserInput { get; set; }
        public string UserInput { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Nullable, so null is a separate state from any number, including zero.
        /// </summary>
        public int? UserInputLimit { get; set; }
    }

    public class QuestionnaireSection
    {
        public int Id { get; set; }
        public string SectionName { get; set; }
        public string Description { get; set; }
        public bool DisplaySectionName { get; set; }
        /// <summary>
        /// The property initializer runs for every construction path, so SectionQuestions is
        /// non-null unless a caller sets it to null.
        /// </summary>
        public List<QuestionnaireQuestion> SectionQuestions { get; set; } = new List<QuestionnaireQuestion>();
    }

    public class RecurrentQuestionnaireAnswers
    {
        public DateTime AnsweredDate { get; set; }
        /// <summary>
        /// Not initialised, so Answers stays null until assigned.
        /// </summary>
        public List<QuestionnaireResponseDetail> Answers { get; set; }
    }

    public class SimpleQuestionnaireModel
    {
        public int QuestionnaireHeaderId { get; set; }
        public string QuestionnaireName { get; set; }
        public int? CompletedById { get; set; }
        public string CompletedByName { get; set; }
        public DateTime? LastAnsweredOnUtc { get; set; }
        /// <summary>
        /// Not initialised either, so OrderedQuestions is null until a caller assigns a list.
        /// </summary>
        public List<OrderedQuestionsListItem> OrderedQuestions { get; set; }
    }
}

/*
 * View models for the questionnaire admin pages: a grid row per questionnaire, the list page's
 * search filters with their drop-down options, and a grid row per section linked to a
 * questionnaire. Display labels come from localization resource keys through the attribute on each
 * property. The classes carry data only; no member holds logic.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Albelio.Admin.Models.Questionnaire
{
    /// <summary>
    /// One row of the questionnaire grid; QuestionnaireType holds the type as text, not as its id.
    /// </summary>
    public class QuestionnaireGridModel : BaseAlbelioEntityModel
    {
        [AlbelioResourceDisplayName("Admin.Questionnaire.Create.QuestionnaireName")]
        public string QuestionnaireName { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Create.QuestionnaireTypeId")]
        public string QuestionnaireType { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.IsActive")]
        public bool IsActive { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.IsEditable")]
        public bool IsEditable { get; set; }
    }

    public class QuestionnaireListModel
    {
        /// <summary>
        /// Both option lists start empty, so a view can enumerate them before the controller fills
        /// them.
        /// </summary>
        public QuestionnaireListModel()
        {
            AvailableStatusValues = new List<SelectListItem>();
            AvailableQuestionnaireTypes = new List<SelectListItem>();
        }

        [AlbelioResourceDisplayName("Admin.Questionnaire.List.SearchTerm")]
        public string SearchTerm { get; set; }

        /// <summary>
        /// The selected filter values are ids; the matching Available list supplies the options
        /// shown.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Questionnaire.QuestionnaireList.Status")]
        public int StatusId { get; set; }
        public List<SelectListItem> AvailableStatusValues { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.QuestionnaireList.Type")]
        public int QuestionnaireTypeId { get; set; }
        public List<SelectListItem> AvailableQuestionnaireTypes { get; set; }
    }

    /// <summary>
    /// Row of the sections linked to one questionnaire; the two ids name the link's ends, and Id
    /// comes from the base model.
    /// </summary>
    public class QuestionnaireSectionAssociationGridModel : BaseAlbelioEntityModel
    {
        public int QuestionnaireID { get; set; }
        public int SectionID { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SectionAssociation.SectionName")]
        public string SectionName { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SectionAssociation.DisplayOrder")]
        public int DisplayOrder { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SectionAssociation.DisplaySectionName")]
        public bool DisplaySectionName { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SectionAssociation.Required")]
        public bool Required { get; set; }
    }
}

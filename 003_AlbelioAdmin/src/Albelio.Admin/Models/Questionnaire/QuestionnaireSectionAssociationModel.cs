/*
 * Edit model that links a section to a questionnaire. The section is picked from
 * AvailableQuestionnaireSections, along with whether it is required, its display order and whether
 * its name is shown. It carries the questionnaire id and that questionnaire's blocked flag.
 * QuestionnaireSectionAssociationModelValidator validates it, and its option list starts empty.
 */
using FluentValidation.Attributes;
using Albelio.Admin.Validators.Questionnaires;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;


namespace Albelio.Admin.Models.Questionnaire
{
    [Validator(typeof(QuestionnaireSectionAssociationModelValidator))]
    public partial class QuestionnaireSectionAssociationModel : BaseAlbelioEntityModel
    {
        public QuestionnaireSectionAssociationModel()
        {
            AvailableQuestionnaireSections = new List<SelectListItem>();
        }

        public int QuestionnaireID { get; set; }
        public bool IsBlockedQuestionnaire { get; set; }

        /// <summary>
        /// The section-name label is attached to the SectionID picker, while SectionName holds the
        /// text and has no label.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Questionnaire.SectionAssociation.SectionName")]
        public int SectionID { get; set; }

        public string SectionName { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SectionAssociation.Required")]
        public bool Required { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SectionAssociation.DisplayOrder")]
        public int DisplayOrder { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SectionAssociation.DisplaySectionName")]
        public bool DisplaySectionName { get; set; }

        public List<SelectListItem> AvailableQuestionnaireSections { get; set; }
    }
}

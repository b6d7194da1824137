/*
 * Models for the questionnaire section list: a grid row with id, name, active and editable flags,
 * and a search form with a text term and an active filter chosen from ActiveValues.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Albelio.Admin.Models.Questionnaire
{
    public class QuestionnaireSectionHeaderGridModel : BaseAlbelioEntityModel
    {
        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.Fields.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.Fields.SectionName")]
        public string SectionName { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.Fields.IsActive")]
        public bool IsActive { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.Fields.IsEditable")]
        public bool IsEditable { get; set; }
    }

    public class QuestionnaireSectionHeaderListModel
    {
        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.List.IsActive")]
        public int ActiveId { get; set; }
        /// <summary>
        /// No constructor creates this list, so it stays null until the code that builds the model
        /// assigns it.
        /// </summary>
        public IList<SelectListItem> ActiveValues { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.List.SearchText")]
        public string SearchText { get; set; }
    }
}

/*
 * Edit model for which specialties and doctors a questionnaire applies to. It has AllSpecialties
 * and AllDoctors flags beside lists of selected ids, and those lists are rendered with the
 * MultiSelect editor template. The constructor creates all four lists empty, and
 * QuestionnaireSpecialtyDoctorAssociationValidator validates the model through FluentValidation.
 */
using FluentValidation.Attributes;
using Albelio.Admin.Validators.Questionnaires;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Albelio.Admin.Models.Questionnaire
{
    [Validator(typeof(QuestionnaireSpecialtyDoctorAssociationValidator))]
    public class QuestionnaireSpecialtyDoctorAssociationModel : BaseAlbelioEntityModel
    {
        public QuestionnaireSpecialtyDoctorAssociationModel()
        {
            AvailableSpecialties = new List<SelectListItem>();
            AvailableDoctors = new List<SelectListItem>();
            SelectedSpecialties = new List<int>();
            SelectedDoctors = new List<int>();
        }

        public int QuestionnaireId { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SpecialtyDoctors.AllSpecialties")]
        public bool AllSpecialties { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SpecialtyDoctors.AllDoctors")]
        public bool AllDoctors { get; set; }

        /// <summary>
        /// UIHint picks the MultiSelect template, and the chosen ids from AvailableSpecialties bind
        /// into this list; SelectedDoctors works the same way with AvailableDoctors.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Questionnaire.SpecialtyDoctors.Specialties")]
        [UIHint("MultiSelect")]
        public List<int> SelectedSpecialties { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.SpecialtyDoctors.Doctors")]
        [UIHint("MultiSelect")]
        public List<int> SelectedDoctors { get; set; }

        public List<SelectListItem> AvailableSpecialties { get; set; }
        public List<SelectListItem> AvailableDoctors { get; set; }
    }
}

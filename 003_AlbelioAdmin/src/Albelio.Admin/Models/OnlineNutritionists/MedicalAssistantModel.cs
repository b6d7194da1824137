/*
 * Form model for a medical assistant's first name, last name, email and phone, checked by
 * FluentValidation through MedicalAssistantValidator. Unlike most models here it declares no base
 * class, so it carries no Id of its own.
 */
using FluentValidation.Attributes;
using Albelio.Admin.Validators.OnlineNutritionist;
using Albelio.Web.Framework;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    [Validator(typeof(MedicalAssistantValidator))]
    public class MedicalAssistantModel
    {
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.MedicalAssistant.Fields.FirstName")]
        public string FirstName { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.MedicalAssistant.Fields.LastName")]
        public string LastName { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.MedicalAssistant.Fields.Email")]
        public string Email { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.MedicalAssistant.Fields.Phone")]
        public string Phone { get; set; }
    }
}

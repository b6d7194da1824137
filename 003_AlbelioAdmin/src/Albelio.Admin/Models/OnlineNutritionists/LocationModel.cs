/*
 * Edit model for a location where online nutritionists work. It holds the name, address, phone, an
 * HTML schedule, an enabled flag and per-language copies of the text fields, and FluentValidation
 * checks it through LocationValidatior. Nutritionist assignment travels in three lists: the
 * candidates offered, those already assigned, and the ids picked on the form. The constructor
 * creates every list empty, so views start from empty collections rather than null ones.
 */
using FluentValidation.Attributes;
using Albelio.Admin.Validators.OnlineNutritionist;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;
using System.Collections.Generic;
using System.Web.Mvc;


namespace Albelio.Admin.Models.OnlineNutritionists
{
    /// <summary>
    /// Ties the model to LocationValidatior, so FluentValidation's MVC integration validates it
    /// when posted data is bound.
    /// </summary>
    [Validator(typeof(LocationValidatior))]
    public class LocationModel : BaseAlbelioEntityModel, ILocalizedModel<LocationLocalizedModel>
    {
        public LocationModel()
        {
            AvailableOnlineNutritionists = new List<OnlineNutritionistModel>();
            AssignedOnlineNutritionists = new List<OnlineNutritionistModel>();
            AssignedOnlineNutritionistsSelectedIds = new List<int>();
            Locales = new List<LocationLocalizedModel>();
        }

        /// <summary>
        /// Overridden only to attach its own display label to the inherited Id.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.Name")]
        public string Name { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.Address")]
        public string Address { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.PhoneNumber")]
        public string PhoneNumber { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.Schedule")]
        [AllowHtml]
        public string Schedule { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.Enabled")]
        public bool Enabled { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.CreatedOn")]
        public string CreatedOn { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.AssignDoctors")]
        public List<OnlineNutritionistModel> AvailableOnlineNutritionists { get; set; }
        public List<OnlineNutritionistModel> AssignedOnlineNutritionists { get; set; }
        /// <summary>
        /// Holds bare ids, separate from AssignedOnlineNutritionists, which holds full
        /// OnlineNutritionistModel objects.
        /// </summary>
        public List<int> AssignedOnlineNutritionistsSelectedIds { get; set; }

        public IList<LocationLocalizedModel> Locales { get; set; }
    }

    /// <summary>
    /// One language's copies of Name, Address, Schedule and PhoneNumber, identified by LanguageId;
    /// Schedule accepts HTML here as it does on LocationModel.
    /// </summary>
    public class LocationLocalizedModel : ILocalizedModelLocal
    {
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.Name")]
        public string Name { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.Address")]
        public string Address { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.Schedule")]
        [AllowHtml]
        public string Schedule { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Location.PhoneNumber")]
        public string PhoneNumber { get; set; }
    }
}

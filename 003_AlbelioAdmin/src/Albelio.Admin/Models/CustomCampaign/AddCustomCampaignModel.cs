/*
 * Holds the admin form for creating a custom campaign: its name, date range, per-user limit,
 * speciality scope, a percentage or fixed discount, and the online nutritionist topics it covers.
 * A posted instance is validated by AddCustomCampaignValidator through the FluentValidation
 * attribute. Each label is looked up from a resource key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FluentValidation.Attributes;
using Albelio.Admin.Validators.Campaign;
using Albelio.Core.Domain.CustomCampaigns;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.CustomCampaign
{
    [Validator(typeof(AddCustomCampaignValidator))]
    public partial class AddCustomCampaignModel : BaseAlbelioEntityModel
    {
        #region Properties

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Fields.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Fields.Name")]
        public string Name { get; set; }

        /// <summary>
        /// StartDate and EndDate are non-nullable despite the DateNullable hint, so an instance
        /// that was never filled holds DateTime.MinValue for both.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.CustomCampaign.Fields.StartDate")]
        [UIHint("DateNullable")]
        public DateTime StartDate { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Fields.EndDate")]
        [UIHint("DateNullable")]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Nullable, and null by default, so a choice that was never made stays distinct from an
        /// explicit false.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.CustomCampaign.Fields.UnlimitedTimesPerUser")]
        public bool? UnlimitedTimesPerUser { get; set; } = null;

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Fields.AllSpecialities")]
        public bool? AllSpecialities { get; set; } = null;

        /// <summary>
        /// Both discount kinds are nullable, so either one can be left empty.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.CustomCampaign.Fields.ProcentualDiscount")]
        [UIHint("DecimalNullable")]
        public decimal? ProcentualDiscount { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Fields.ValoricDiscount")]
        [UIHint("DecimalNullable")]
        public decimal? ValoricDiscount { get; set; }

        public DiscountType DiscountTypeForTopics { get; set; }

        public bool SelectedDoctorsOnly { get; set; } = false;
        #endregion
        #region formFields
        /// <summary>
        /// Starts as an empty list, so code can enumerate it without a null check before anything
        /// is bound or added.
        /// </summary>
        public List<OnlineNutritionistTopicModel> OnlineNutritionistTopics { get; set; } = new List<OnlineNutritionistTopicModel>();

        #endregion
    }
}

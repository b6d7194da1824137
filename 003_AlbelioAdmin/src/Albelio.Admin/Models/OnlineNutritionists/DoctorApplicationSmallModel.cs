/*
 * Holds one row of an applications grid: the id, the applicant's name and email, the linked
 * customer, a completion flag, two price fields and the creation date. The price fields are
 * strings, so whatever fills them must format the values before they reach the view.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Framework.Localization;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class DoctorApplicationSmallModel : BaseAlbelioEntityModel
	{
        /// <summary>
        /// Overrides the virtual Id of BaseAlbelioEntityModel so that this declaration can carry
        /// its own display-name attribute.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.DoctorApplication.Fields.AplicationName")]
        public string ApplicatioName { get; set; }

        [AlbelioResourceDisplayName("Admin.DoctorApplication.Fields.AplicationEmail")]
        public string ApplicationEmail { get; set; }

        public int CustomerId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Customer")]
        public string CustomerFullName { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Customer")]
        public string CustomerEmail { get; set; }

        [AlbelioResourceDisplayName("Admin.DoctorApplication.Fields.AccountCompleted")]
        public bool AccountCompleted { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.StartingFrom")]
        public string StartingFrom { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.FixedRate")]
        public string FixedRate { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.CreatedDate")]
        public DateTime CreatedDate { get; set; }
    }
}

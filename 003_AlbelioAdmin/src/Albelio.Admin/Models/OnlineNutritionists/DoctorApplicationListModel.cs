/*
 * Binds a search form for applications. Two optional dates, three text fields and two lists of ids
 * are posted back. The SelectListItem lists carry the options the view renders. The constructor
 * sets every collection to an empty list, so views and filtering code can loop over them without
 * null checks even when nothing is chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class DoctorApplicationListModel : BaseAlbelioModel
    {
        /// <summary>
        /// Nullable, so an empty date box binds as null and leaves that end of the range open.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? StartDate { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// AllowHtml lets a value containing markup characters such as &lt; be posted without MVC
        /// request validation rejecting the whole request.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.CustomerEmail")]
        [AllowHtml]
        public string CustomerEmail { get; set; }

        [AlbelioResourceDisplayName("Admin.DoctorApplication.List.FName")]
        [AllowHtml]
        public string FName { get; set; }

        [AlbelioResourceDisplayName("Admin.DoctorApplication.List.LName")]
        [AllowHtml]
        public string LName { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Topic")]
        [UIHint("MultiSelect")]
        public List<int> TopicIds { get; set; }
        
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Session")]
        [UIHint("MultiSelect")]
        public List<int> SessionIds { get; set; }

        /// <summary>
        /// Held as an int rather than a bool, so the filter can carry more than two states.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.DoctorApplication.Fields.AccountCompleted")]
        public int AccountCompleted { get; set; }


        public IList<SelectListItem> AvailableAccountCompletedStatuses { get; set; }
        public IList<SelectListItem> AvailableTopics { get; set; }

        public DoctorApplicationListModel()
        {
            TopicIds = new List<int>();
            SessionIds = new List<int>();
            AvailableTopics = new List<SelectListItem>();
            AvailableAccountCompletedStatuses = new List<SelectListItem>();
        }
    }
}

/*
 * Filter form for the online nutritionist list. It offers an optional date range, a country,
 * customer email and names, a company, an active-status choice, and multi-select topic and session
 * ids. Each Available list supplies the options for the matching dropdown. The constructor makes
 * all six collections empty rather than null, so the view can render before any options are
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public partial class OnlineNutritionistListModel : BaseAlbelioModel
    {
        public OnlineNutritionistListModel()
        {
            TopicIds = new List<int>();
            SessionIds = new List<int>();

            AvailableCountries = new List<SelectListItem>();
            AvailableTopics = new List<SelectListItem>();
            AvailableSessions = new List<SelectListItem>();
            AvailableActiveStatuses = new List<SelectListItem>();
        }

        /// <summary>
        /// These dates are nullable and use the DateNullable editor template, so either end of the
        /// range can be left empty.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? StartDate { get; set; }
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? EndDate { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Country")]
        public int CountryId { get; set; }

        /// <summary>
        /// AllowHtml stops request validation from rejecting search text that contains markup
        /// characters.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.CustomerEmail")]
        [AllowHtml]
        public string CustomerEmail { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.CustomerFirstName")]
        [AllowHtml]
        public string CustomerFirstName { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.CustomerLastName")]
        [AllowHtml]
        public string CustomerLastName { get; set; }

        /// <summary>
        /// The MultiSelect template lets several ids be chosen at once; an empty list means none
        /// were picked.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Topic")]
        [UIHint("MultiSelect")]
        public List<int> TopicIds { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Session")]
        [UIHint("MultiSelect")]
        public List<int> SessionIds { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Company")]
        [AllowHtml]
        public string Company { get; set; }

        /// <summary>
        /// An int rather than a bool; its options come from AvailableActiveStatuses.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Active")]
        public int Active { get; set; }

        public IList<SelectListItem> AvailableActiveStatuses { get; set; }

        public IList<SelectListItem> AvailableCountries { get; set; }
        public IList<SelectListItem> AvailableTopics { get; set; }
        public IList<SelectListItem> AvailableSessions { get; set; }
    }
}

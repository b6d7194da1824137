/*
 * Edit model for a single customer review of an online nutritionist. It holds the review text, the
 * names and emails of both parties and three integer ratings. It also holds the approval and
 * deletion flags and the consultation the review came from. It derives from
 * BaseAlbelioEntityModel. The constructor gives ReviewType an empty list, so a view can render the
 * dropdown before any options are added.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;


namespace Albelio.Admin.Models.OnlineNutritionists
{    
    public partial class CustomerReviewModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// The form binds this value under the name OnlineNutritionistId; the DoctorId resource key
        /// only supplies its label.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.DoctorId")]
        public int OnlineNutritionistId { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.Content")]
        [AllowHtml]
        public string Content { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.DoctorName")]
        [AllowHtml]
        public string DoctorName { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.DoctorEmail")]
        [AllowHtml]
        public string DoctorEmail { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.CustomerName")]
        [AllowHtml]
        public string CustomerName { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.CustomerEmail")]
        [AllowHtml]
        public string CustomerEmail { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.IsApproved")]
        public bool IsApproved { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.CustomerId")]
        public int CustomerId { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.OverAllRating")]
        public int OverAllRating { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.ConsQuality")]
        public int ConsQuality { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.WaitTimeRating")]
        public int WaitTimeRating { get; set; }

        /// <summary>
        /// This is a string, not a date, so it holds text that is already formatted. DateApproved,
        /// by contrast, stays a nullable DateTime that is null until it is given a value.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.DateCreated")]
        public string DateCreated { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.DateApproved")]
        public DateTime? DateApproved { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.Deleted")]
        public bool Deleted { get; set; }


        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewModel.Fields.ConsultationId")]
        public int ConsultationId { get; set; }

        /// <summary>
        /// Options for a review-type dropdown, stored as SelectListItem entries. The constructor
        /// starts this list empty; whoever builds the model fills it.
        /// </summary>
        public IList<SelectListItem> ReviewType { get; set; }

        public CustomerReviewModel()
        {
            ReviewType = new List<SelectListItem>();
        }
    }
}

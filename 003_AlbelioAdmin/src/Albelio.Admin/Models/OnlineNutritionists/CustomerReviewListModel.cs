/*
 * Carries one customer review row or filter for the review list screen. It joins the nutritionist,
 * the consultation and the review text with both parties' names, the approval state and a
 * created/end date pair. Each property gets its label from the resource key in its display-name
 * attribute, and the free-text fields accept HTML when posted.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using System.Collections.Generic;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public partial class CustomerReviewListModel : BaseAlbelioModel
    {
        /// <summary>
        /// Nothing needs setting up here, so every property starts at its default: 0 for ints and
        /// null for strings and dates.
        /// </summary>
        public CustomerReviewListModel()
        {
        }
        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewListModel.List.DoctorId")]
        public int OnlineNutritionistId { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewListModel.List.ConsultationId")]
        public int ConsultationId { get; set; }

        /// <summary>
        /// AllowHtml turns off ASP.NET request validation for this property, so posted markup
        /// reaches the model without being rejected.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewListModel.List.Content")]
        [AllowHtml]
        public string Content { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewListModel.List.DoctorFirstName")]
        [AllowHtml]
        public string DoctorFirstName { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewListModel.List.DoctorLastName")]
        [AllowHtml]
        public string DoctorLastName{ get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewListModel.List.CustomerFirstName")]
        [AllowHtml]
        public string CustomerFirstName { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewListModel.List.CustomerLastName")]
        [AllowHtml]
        public string CustomerLastName{ get; set; }

        /// <summary>
        /// This is an int here but a bool in CustomerReviewModel, so code that moves values between
        /// the two must convert.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewListModel.List.IsApproved")]
        public int IsApproved { get; set; }

        /// <summary>
        /// Both dates are nullable and use the DateNullable template chosen by UIHint, so an empty
        /// field binds to null rather than failing.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewListModel.List.DateCreated")]
        [UIHint("DateNullable")]
        public DateTime? DateCreated { get; set; }

        [AlbelioResourceDisplayName("Admin.Catalog.CustomerReviewListModel.List.DateEnd")]
        [UIHint("DateNullable")]
        public DateTime? DateEnd { get; set; }
    }
}

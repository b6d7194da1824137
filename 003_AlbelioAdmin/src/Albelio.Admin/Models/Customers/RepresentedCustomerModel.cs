/*
 * Grid row for a represented customer and the legal supervisor who acts for them. Every value is a
 * string ready for display, including the date of birth. AllowHtml on every field lets posted
 * values that contain markup pass request validation.
 */
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Customers
{
    public partial class RepresentedCustomerModel : BaseAlbelioEntityModel
    {
        #region RepresentedClientFields
        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.Fields.RepresentedCustomerFullName")]
        [AllowHtml]
        public string RepresentedCustomerFullName { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.Fields.RepresentedCustomerPIN")]
        [AllowHtml]
        public string RepresentedCustomerPIN { get; set; }

        /// <summary>
        /// The date of birth is already formatted text, so it cannot be compared or sorted as a
        /// date here.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.Fields.RepresentedCustomerDateOfBirth")]
        [AllowHtml]
        public string RepresentedCustomerDateOfBirth { get; set; }

        #endregion

        #region LegalSupervisorFields

        /// <summary>
        /// The supervisor's name is one combined string here, unlike LegalSupervisorModel, which
        /// keeps first and last names as separate fields.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.Fields.LegalSupervisorFullName")]
        [AllowHtml]
        public string LegalSupervisorFullName { get; set; }
        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.Fields.LegalSupervisorEmail")]
        [AllowHtml]
        public string LegalSupervisorEmail { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.Fields.LegalSupervisorPhone")]
        [AllowHtml]
        public string LegalSupervisorPhone { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.Fields.LegalSupervisorFrom")]
        [AllowHtml]
        public string LegalSupervisorFrom { get; set; }
        #endregion
    }
}

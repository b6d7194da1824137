/*
 * Search filters for the list of represented customers. The fields fall into two groups: some
 * match the represented customer by last name, first name and PIN, and the others match their
 * legal supervisor by last name, first name and email. Every field is a plain string marked
 * AllowHtml, so MVC request validation does not reject posted values that contain markup.
 */
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Customers
{
    public partial class RepresentedCustomerListModel : BaseAlbelioModel
    {
        #region Ctor

        /// <summary>
        /// The constructor sets nothing, so every filter starts as null until model binding fills
        /// it.
        /// </summary>
        public RepresentedCustomerListModel()
        {
            
        }

        #endregion
        #region RepresentedCustomerSearchFields

        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.List.SearchRepresentedCustomerLastName")]
        [AllowHtml]
        public string SearchRepresentedCustomerLastName { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.List.SearchRepresentedCustomerFirstName")]
        [AllowHtml]
        public string SearchRepresentedCustomerFirstName { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.List.SearchRepresentedCustomerPIN")]
        [AllowHtml]
        public string SearchRepresentedCustomerPIN { get; set; }

        #endregion
        #region LegalSupervisorSearchFields


        /// <summary>
        /// These filters match the legal supervisor rather than the represented customer, so the
        /// two name groups are separate even though they use the same kind of name.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.List.SearchLegalSupervisorLastName")]
        [AllowHtml]
        public string SearchLegalSupervisorLastName { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.List.SearchLegalSupervisorFirstName")]
        [AllowHtml]
        public string SearchLegalSupervisorFirstName { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.RepresentedCustomers.List.SearchLegalSupervisorEmail")]
        [AllowHtml]
        public string SearchLegalSupervisorEmail { get; set; }

        #endregion
    }
}

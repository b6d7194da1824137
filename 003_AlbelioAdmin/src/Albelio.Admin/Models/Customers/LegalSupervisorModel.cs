/*
 * Contact details of a customer's legal supervisor, with a check that all of them are filled.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Customers
{
    public class LegalSupervisorModel : BaseAlbelioEntityModel
    {
        [AlbelioResourceDisplayName("Admin.Patient.LegalSupervisor.FirstName")]
        public string SupFirstName { get; set; }

        [AlbelioResourceDisplayName("Admin.Patient.LegalSupervisor.LastName")]
        public string SupLastName { get; set; }

        [AlbelioResourceDisplayName("Admin.Patient.LegalSupervisor.Email")]
        public string SupEmail { get; set; }

        [AlbelioResourceDisplayName("Admin.Patient.LegalSupervisor.PhoneNumber")]
        public string SupPhone { get; set; }

        /// <summary>
        /// Returns true only when first name, last name, email and phone are each non-null and
        /// non-empty. A value made only of whitespace still counts as filled, so SupPhone = " "
        /// passes.
        /// </summary>
        public bool IsCompleted()
        {
            return !string.IsNullOrEmpty(SupFirstName) && !string.IsNullOrEmpty(SupLastName) && !string.IsNullOrEmpty(SupEmail) && !string.IsNullOrEmpty(SupPhone);
        }

    }
}

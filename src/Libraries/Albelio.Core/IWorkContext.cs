using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Vendors;

namespace Albelio.Core
{
    /// <summary>
    /// Work context: who and in which language the current request is for
    /// </summary>
    public interface IWorkContext
    {
        Customer CurrentCustomer { get; set; }

        Language WorkingLanguage { get; set; }

        Currency WorkingCurrency { get; set; }

        /// <summary>
        /// The customer who impersonates the current one (null when no one is impersonated)
        /// </summary>
        Customer OriginalCustomerIfImpersonated { get; }

        /// <summary>
        /// The vendor of the current customer (null if the customer is none)
        /// </summary>
        Vendor CurrentVendor { get; }
    }
}

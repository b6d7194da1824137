using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Domain.Customers;

namespace Albelio.Services.Customers
{
    /// <summary>
    /// Customer service
    /// </summary>
    public partial interface ICustomerService
    {
        Customer GetCustomerByEmail(string email);

        /// <summary>
        /// Resets the checkout data the customer chose in a store (of the data this program keeps: the payment method)
        /// </summary>
        void ResetCheckoutData(Customer customer, int storeId, bool clearCouponCodes = false, bool clearCheckoutAttributes = false,
            bool clearRewardPoints = true, bool clearShippingMethod = true, bool clearPaymentMethod = true);

        void InsertCustomer(Customer customer);

        CustomerRole GetCustomerRoleBySystemName(string systemName);

        void InsertCustomerRole(CustomerRole customerRole);

        Customer GetCustomerById(int customerId);

        IList<Customer> GetCustomersByIds(int[] customerIds);

        void UpdateCustomer(Customer customer);

        /// <summary>
        /// The extensions of the files customers and specialists may upload (only the image ones, or all)
        /// </summary>
        IList<string> GetCustomersFilesAcceptedExtensions(bool onlyImages);

        IQueryable<RepresentedCustomer> GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(int legalSupervisorId);

        IList<RepresentedCustomer> GetCurrentRepresentedCustomersByLegalSupervisorId(int legalSupervisorId);

        IList<Customer> GetSupervisedCustomersBySupervisorCustomerId(int legalSupervisorId);

        Customer GetLegalSupervisorByRepresentedCustomerId(int representedCustomerId);

        /// <summary>
        /// The customers whose lockout has ended
        /// </summary>
        IList<Customer> GetCustomersToUnlock();

        /// <summary>
        /// A customer's signed GDPR consent documents
        /// </summary>
        IList<GDPRConsentDocument> GetGDPRConsentDocuments(int customerId);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Orders;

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

        /// <summary>
        /// Gets the customers (0 or null: any), the latest first; the date of birth, phone and ZIP code are generic attributes
        /// (the date of birth kept as yyyy-MM-dd); affiliate and company are not kept
        /// </summary>
        IPagedList<Customer> GetAllCustomers(DateTime? createdFromUtc = null, DateTime? createdToUtc = null, int affiliateId = 0, int vendorId = 0,
            int[] customerRoleIds = null, string email = null, string username = null, string firstName = null, string lastName = null,
            int dayOfBirth = 0, int monthOfBirth = 0, string company = null, string phone = null, string zipPostalCode = null,
            bool loadOnlyWithShoppingCart = false, ShoppingCartType? sct = null, int pageIndex = 0, int pageSize = int.MaxValue);

        CustomerRole GetCustomerRoleBySystemName(string systemName);

        /// <summary>
        /// Gets the customer roles (the inactive ones too when showHidden)
        /// </summary>
        IList<CustomerRole> GetAllCustomerRoles(bool showHidden = false);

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

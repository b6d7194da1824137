using Albelio.Core.Domain.Customers;

namespace Albelio.Services.Customers
{
    /// <summary>
    /// Customer service
    /// </summary>
    public partial interface ICustomerService
    {
        Customer GetCustomerByEmail(string email);

        Customer GetCustomerById(int customerId);

        /// <summary>
        /// Resets the checkout data the customer chose in a store (of the data this program keeps: the payment method)
        /// </summary>
        void ResetCheckoutData(Customer customer, int storeId, bool clearCouponCodes = false, bool clearCheckoutAttributes = false,
            bool clearRewardPoints = true, bool clearShippingMethod = true, bool clearPaymentMethod = true);

        void InsertCustomer(Customer customer);

        CustomerRole GetCustomerRoleBySystemName(string systemName);

        void InsertCustomerRole(CustomerRole customerRole);
    }
}

using Albelio.Core.Domain.Customers;

namespace Albelio.Services.Customers
{
    /// <summary>
    /// Customer service
    /// </summary>
    public partial interface ICustomerService
    {
        Customer GetCustomerByEmail(string email);

        void InsertCustomer(Customer customer);

        CustomerRole GetCustomerRoleBySystemName(string systemName);

        void InsertCustomerRole(CustomerRole customerRole);
    }
}

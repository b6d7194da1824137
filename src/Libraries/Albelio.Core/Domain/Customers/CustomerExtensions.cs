using System.Linq;

namespace Albelio.Core.Domain.Customers
{
    public static class CustomerExtensions
    {
        /// <summary>
        /// Whether the customer is in the (active) role of a system name
        /// </summary>
        public static bool IsInCustomerRole(this Customer customer, string customerRoleSystemName, bool onlyActiveCustomerRoles = true)
        {
            return customer.CustomerRoles.Any(cr => (!onlyActiveCustomerRoles || cr.Active) && cr.SystemName == customerRoleSystemName);
        }

        public static bool IsAdmin(this Customer customer, bool onlyActiveCustomerRoles = true)
        {
            return IsInCustomerRole(customer, SystemCustomerRoleNames.Administrators, onlyActiveCustomerRoles);
        }

        /// <summary>
        /// Gets a value indicating whether the customer is registered
        /// </summary>
        public static bool IsRegistered(this Customer customer, bool onlyActiveCustomerRoles = true)
        {
            return IsInCustomerRole(customer, SystemCustomerRoleNames.Registered, onlyActiveCustomerRoles);
        }
    }
}

using System;
using System.Linq;

namespace Albelio.Core.Domain.Customers
{
    public static class CustomerExtensions
    {
        /// <summary>
        /// Gets a value indicating whether the customer is in an active customer role of the system name
        /// </summary>
        public static bool IsInCustomerRole(this Customer customer, string customerRoleSystemName, bool onlyActiveCustomerRoles = true)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));

            return customer.CustomerRoles
                .Where(cr => !onlyActiveCustomerRoles || cr.Active)
                .Any(cr => cr.SystemName == customerRoleSystemName);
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

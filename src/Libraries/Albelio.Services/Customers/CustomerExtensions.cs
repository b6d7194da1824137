/*
 * Builds a customer's display name from the first and last name kept as generic attributes. The
 * attribute service is resolved from the engine container on each call rather than injected.
 */
using System;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Infrastructure;
using Albelio.Services.Common;

namespace Albelio.Services.Customers
{
    public static class CustomerExtensions
    {
        /// <summary>
        /// Gets the customer's full name (its first and last name attributes)
        /// </summary>
        public static string GetFullName(this Customer customer)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));

            var genericAttributeService = EngineContext.Current.Resolve<IGenericAttributeService>();
            var firstName = customer.GetAttribute<string>(SystemCustomerAttributeNames.FirstName, genericAttributeService);
            var lastName = customer.GetAttribute<string>(SystemCustomerAttributeNames.LastName, genericAttributeService);

            var fullName = "";
            // Blank parts are dropped: "Ann" and "Lee" give "Ann Lee", "Ann" with a blank last
            // name gives "Ann", and two blank parts leave the empty string.
            if (!string.IsNullOrWhiteSpace(firstName) && !string.IsNullOrWhiteSpace(lastName))
                fullName = string.Format("{0} {1}", firstName, lastName);
            else if (!string.IsNullOrWhiteSpace(firstName))
                fullName = firstName;
            else if (!string.IsNullOrWhiteSpace(lastName))
                fullName = lastName;
            return fullName;
        }
    }
}

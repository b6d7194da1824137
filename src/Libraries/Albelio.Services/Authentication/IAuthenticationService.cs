/*
 * Declares the lookup of the customer that the current request is authenticated as.
 */
using Albelio.Core.Domain.Customers;

namespace Albelio.Services.Authentication
{
    /// <summary>
    /// Authentication service
    /// </summary>
    public partial interface IAuthenticationService
    {
        Customer GetAuthenticatedCustomer();
    }
}

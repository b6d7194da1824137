// Stand-in for sign-in (not among the parts' jobs): the browser is taken as signed in as the seeded
// customer whose e-mail the appSetting "SignedInCustomerEmail" names (the request's user, for [Authorize], is
// that e-mail); permission checks then run for real against that customer's roles.
using System.Configuration;
using System.Security.Principal;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Authentication;
using Albelio.Services.Customers;

namespace Albelio.Stubs.Authentication
{
    public class StandInAuthenticationService : IAuthenticationService
    {
        private readonly ICustomerService _customerService;

        public StandInAuthenticationService(ICustomerService customerService)
        {
            _customerService = customerService;
        }

        /// <summary>
        /// The e-mail of the customer taken as signed in
        /// </summary>
        public static string SignedInCustomerEmail { get; set; } = ConfigurationManager.AppSettings["SignedInCustomerEmail"];

        /// <summary>
        /// The request's user: signed in under the customer's e-mail
        /// </summary>
        public static IPrincipal User => new GenericPrincipal(new GenericIdentity(SignedInCustomerEmail ?? "", "StandIn"), new string[0]);

        public Customer GetAuthenticatedCustomer()
        {
            var customer = _customerService.GetCustomerByEmail(SignedInCustomerEmail);
            return customer != null && customer.Active ? customer : null;
        }
    }
}

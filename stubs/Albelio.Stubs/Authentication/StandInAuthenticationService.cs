// Stand-in for sign-in (not among the parts' jobs): the browser is taken as signed in as the seeded
// customer whose e-mail the appSetting "SignedInCustomerEmail" names; permission checks then run
// for real against that customer's roles.
using System.Configuration;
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

        public Customer GetAuthenticatedCustomer()
        {
            var customer = _customerService.GetCustomerByEmail(SignedInCustomerEmail);
            return customer != null && customer.Active ? customer : null;
        }
    }
}

/*
 * Serves a punchout plug-in with admin actions that read and save the API key in store-scoped
 * PunchoutSettings, a SetupRequest endpoint that takes JSON from an external system, and a Login
 * endpoint for the returned link. SetupRequest checks the key, finds the customer by e-mail,
 * records the current cart as product id and quantity pairs, saves the session data through
 * IPunchoutService, which returns a token, then puts the request's items into the cart and answers
 * with an SSO URL carrying that token. Login must follow it: it compares the token with one stored
 * as a generic attribute on the customer, clears it, signs the customer in and sets the
 * IsPunchoutSession key in the HTTP session.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Albelio.Core;
using Albelio.Core.Domain.Orders;
using Albelio.Plugin.Misc.Punchout.Models;
using Albelio.Plugin.Misc.Punchout.Services;
using Albelio.Services.Authentication;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Mvc.Filters;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Albelio.Plugin.Misc.Punchout.Controllers
{
    /// <summary>
    /// Antiforgery tokens are validated on unsafe HTTP methods for every action here. SetupRequest
    /// opts out because its caller posts a JSON body without a token.
    /// </summary>
    [AutoValidateAntiforgeryToken]
    public class PunchoutController : BasePluginController
    {
        private readonly IPunchoutService _punchoutService;
        private readonly ICartPunchoutService _cartPunchoutService;
        private readonly ICustomerService _customerService;
        private readonly IShoppingCartService _shoppingCartService;
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IStoreContext _storeContext;
        private readonly ISettingService _settingService;
        private readonly ILocalizationService _localizationService;
        private readonly INotificationService _notificationService;

        public PunchoutController(IPunchoutService punchoutService,
            ICartPunchoutService cartPunchoutService,
            ICustomerService customerService,
            IShoppingCartService shoppingCartService,
            IGenericAttributeService genericAttributeService,
            IAuthenticationService authenticationService,
            IStoreContext storeContext,
            ISettingService settingService,
            ILocalizationService localizationService,
            INotificationService notificationService)
        {
            _punchoutService = punchoutService;
            _cartPunchoutService = cartPunchoutService;
            _customerService = customerService;
            _shoppingCartService = shoppingCartService;
            _genericAttributeService = genericAttributeService;
            _authenticationService = authenticationService;
            _storeContext = storeContext;
            _settingService = settingService;
            _localizationService = localizationService;
            _notificationService = notificationService;
        }

        [AuthorizeAdmin]
        [Area(AreaNames.ADMIN)]
        public async Task<IActionResult> Configure()
        {
            // Settings are loaded for the store scope currently chosen in the admin area.
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<PunchoutSettings>(storeScope);
            return View("~/Plugins/Misc.Punchout/Views/Configure.cshtml", new ConfigurationModel { ApiKey = settings.ApiKey });
        }

        [HttpPost]
        [AuthorizeAdmin]
        [Area(AreaNames.ADMIN)]
        public async Task<IActionResult> Configure(ConfigurationModel model)
        {
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<PunchoutSettings>(storeScope);
            // Only the API key is copied from the form; every other PunchoutSettings value keeps
            // what was loaded.
            settings.ApiKey = model.ApiKey;
            await _settingService.SaveSettingAsync(settings, storeScope);
            _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));
            // Redirect after the post, so a browser refresh does not send the form again.
            return RedirectToAction("Configure");
        }

        /// <summary>
        /// The ERP opens a punchout session: the customer's cart is kept as a snapshot and replaced by the ERP's
        /// items; the answer is the shop's login URL for the customer
        /// </summary>
        [HttpPost]
        [IgnoreAntiforgeryToken]
        public async Task<IActionResult> SetupRequest([FromBody] PunchoutSetupRequest request)
        {
            // A missing body passes a null key to the validation. On failure, the error text is
            // returned in the 401 body.
            var (ok, error) = await _punchoutService.ValidateApiKeyAsync(request?.ApiKey);
            if (!ok)
                return Unauthorized(new { success = false, error });

            // Username is looked up as an e-mail address.
            var customer = await _customerService.GetCustomerByEmailAsync(request.Username);
            if (customer == null)
                return BadRequest(new { success = false, error = "Customer not found" });

            var store = await _storeContext.GetCurrentStoreAsync();
            // The snapshot is taken before the cart is overwritten, only for the current store's
            // shopping cart, and keeps only product id and quantity per line.
            var snapshot = (await _shoppingCartService.GetShoppingCartAsync(customer, ShoppingCartType.ShoppingCart, store.Id))
                .Select(item => new { item.ProductId, item.Quantity }).ToList();
            // The return URL is built from the ERP's gateway base URL and saved with the session
            // data and the snapshot. The token this returns goes into the SSO link below.
            var token = await _punchoutService.SavePunchoutDataAsync(customer, request, store.Id,
                _punchoutService.BuildReturnUrl(request.GatewayBaseUrl), snapshot);
            // Passes overwrite: true, unlike the interface's default of false. The per-item
            // results, with Success and ErrorMessage, go back to the caller unchanged.
            var items = await _cartPunchoutService.AddCartItemsAsync(customer, request.Items, store.Id, overwrite: true);

            // The caller gets the SSO link for the customer's browser, which also carries the SKU
            // of the selected item, plus the item results.
            return Json(new
            {
                success = true,
                url = _punchoutService.BuildSsoUrl(customer.Email, token, _punchoutService.GetSelectedItemSku(request)),
                items
            });
        }

        /// <summary>
        /// The SSO login URL: a valid one-time token signs the browser in as the customer, in a punchout session
        /// </summary>
        public async Task<IActionResult> Login(string username, string token, string selecteditem)
        {
            // No HTTP method attribute is set, so a browser GET of the SSO link reaches this
            // action, and the controller-wide antiforgery check does not apply to GET.
            var customer = await _customerService.GetCustomerByEmailAsync(username);
            // An unknown user and a missing token give the same bare 401.
            if (customer == null || string.IsNullOrEmpty(token))
                return Unauthorized();

            var loginToken = await _genericAttributeService.GetAttributeAsync<string>(customer, PunchoutDefaults.PunchoutLoginTokenAttribute);
            var expiryUtc = await _genericAttributeService.GetAttributeAsync<DateTime>(customer, PunchoutDefaults.PunchoutTokenExpiryUtcAttribute);
            // Ordinal comparison, so the token must match exactly, including case. An expiry equal
            // to the current time still passes, because the test is strictly less than.
            if (!string.Equals(loginToken, token, StringComparison.Ordinal) || expiryUtc < DateTime.UtcNow)
                return Unauthorized();

            // Clearing the token before sign-in makes the link single-use: a second visit compares
            // a non-empty token against null and fails.
            await _genericAttributeService.SaveAttributeAsync<string>(customer, PunchoutDefaults.PunchoutLoginTokenAttribute, null);
            await _authenticationService.SignInAsync(customer, false);
            // The session flag is set only after a successful sign-in.
            HttpContext.Session.SetString("IsPunchoutSession", "true");

            // The customer lands on the cart, which now holds the ERP's items.
            return RedirectToRoute("ShoppingCart");
        }
    }
}

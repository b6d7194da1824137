/*
 * Runs a punchout shopping session, in which a buyer's outside system sends a user into this store
 * and receives the cart back at checkout. Setup stores the session token, API key, gateway base
 * URL, return URL and operation as per-store generic attributes on a customer. It also stores a
 * store-independent pending flag, a JSON cart snapshot and a one-time login token that expires
 * after five minutes. During shopping, IsPunchoutSessionAsync checks a session key or the saved
 * token to tell whether the request belongs to punchout. At checkout, the saved attributes and the
 * cart become flat products[i][field] form fields, the per-store attributes are cleared, and the
 * return URL plus fields go back to the caller to post.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Albelio.Core;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Stores;
using Albelio.Plugin.Misc.Punchout.Models;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Orders;
using Albelio.Services.Seo;
using Albelio.Web.Factories;
using Albelio.Web.Models.ShoppingCart;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace Albelio.Plugin.Misc.Punchout.Services
{
    /// <summary>
    /// Stateless apart from its injected services; every per-user value it reads or writes lives in
    /// generic attributes keyed by the PunchoutDefaults names, so setup, session checks and
    /// checkout must use the same store id to see each other's data.
    /// </summary>
    public class PunchoutService : IPunchoutService
    {
        private readonly IStoreContext _storeContext;
        private readonly ICustomerService _customerService;
        private readonly ICustomerRegistrationService _customerRegistrationService;
        private readonly CurrencySettings _currencySettings;
        private readonly ICurrencyService _currencyService;
        private readonly IProductService _productService;
        private readonly IShoppingCartService _shoppingCartService;
        private readonly IUrlRecordService _urlRecordService;
        private readonly IWebHelper _webHelper;
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly IWorkContext _workContext;
        private readonly ICategoryService _categoryService;
        private readonly IShoppingCartModelFactory _shoppingCartModelFactory;
        private readonly ILogger<PunchoutService> _logger;
        private readonly ISettingService _settingService;
        private readonly IManufacturerService _manufacturerService;
        private readonly ICatalogueService _catalogueService;

        public PunchoutService(
            IStoreContext storeContext,
            ICustomerService customerService,
            ICustomerRegistrationService customerRegistrationService,
            ICurrencyService currencyService,
            CurrencySettings currencySettings,
            IProductService productService,
            IShoppingCartService shoppingCartService,
            IUrlRecordService urlRecordService,
            IWebHelper webHelper,
            IGenericAttributeService genericAttributeService,
            IWorkContext workContext,
            ICategoryService categoryService,
            IShoppingCartModelFactory shoppingCartModelFactory,
            ILogger<PunchoutService> logger,
            ISettingService settingService,
            IManufacturerService manufacturerService,
            ICatalogueService catalogueService)
        {
            _storeContext = storeContext;
            _customerService = customerService;
            _customerRegistrationService = customerRegistrationService;
            _currencySettings = currencySettings;
            _currencyService = currencyService;
            _productService = productService;
            _shoppingCartService = shoppingCartService;
            _urlRecordService = urlRecordService;
            _webHelper = webHelper;
            _genericAttributeService = genericAttributeService;
            _workContext = workContext;
            _categoryService = categoryService;
            _shoppingCartModelFactory = shoppingCartModelFactory;
            _logger = logger;
            _settingService = settingService;
            _manufacturerService = manufacturerService;
            _catalogueService = catalogueService;
        }

        /// <summary>
        /// Builds the store's punchout login link from the store location, with the username in the
        /// username parameter and the password in the token parameter. An optional selecteditem
        /// parameter carries a SKU. Any exception is logged and an empty string is returned
        /// instead, so callers must treat "" as failure.
        /// </summary>
        public string BuildSsoUrl(string username, string password, string selectedItemSku = null)
        {
            try
            {
                var storeUrl = _webHelper.GetStoreLocation();
                // EscapeDataString percent-encodes reserved characters, e.g. "a&b=c" becomes
                // "a%26b%3Dc", so values cannot break the query string.
                var encodedUser = Uri.EscapeDataString(username);
                var encodedPassword = Uri.EscapeDataString(password);

                var url = $"{storeUrl.TrimEnd('/')}/plugins/punchout/login?username={encodedUser}&token={encodedPassword}";

                // Add selecteditem if provided (for create operations)
                if (!string.IsNullOrEmpty(selectedItemSku))
                {
                    var encodedSelectedItem = Uri.EscapeDataString(selectedItemSku);
                    url = url + "&selecteditem=" + encodedSelectedItem;
                }

                return url;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Punchout: error building SSO URL for {Username}", username);
                return "";
            }
        }

        /// <summary>
        /// Returns true when either the ASP.NET session holds a non-empty IsPunchoutSession value
        /// or the current customer has a saved punchout session token for the current store. A
        /// missing context or session, or any exception, yields false.
        /// </summary>
        public async Task<bool> IsPunchoutSessionAsync(HttpContext httpContext)
        {
            try
            {
                // Without a session the cheap flag check is impossible, and the method answers
                // false without consulting the customer attributes either.
                if (httpContext?.Session == null) 
                    return false;

                // The session flag is checked first so the common case needs no customer, store or
                // attribute lookups.
                var isPunchoutSession = httpContext.Session.GetString("IsPunchoutSession");
                if (!string.IsNullOrEmpty(isPunchoutSession))
                    return true;

                // Fallback: the per-store session token written by SavePunchoutDataAsync marks the
                // customer as a punchout user even when the session flag was lost.
                var customer = await _workContext.GetCurrentCustomerAsync();
                var store = await _storeContext.GetCurrentStoreAsync();
                var SessionToken = await _genericAttributeService.GetAttributeAsync<string>(
                    customer, 
                    PunchoutDefaults.PunchoutSessionTokenAttribute, 
                    store.Id);

                return !string.IsNullOrEmpty(SessionToken);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Punchout: error determining session state");
                return false;
            }
        }

        /// <summary>
        /// Turns the current customer's cart into a form payload for the buyer's gateway. It fails
        /// with a message when the cart is empty, when no saved punchout data exists, or when
        /// anything throws; in that last case the exception text is appended to the message.
        /// </summary>
        public async Task<PunchoutCheckoutResult> ProcessPunchoutCheckoutAsync(HttpContext httpContext)
        {
            try
            {
                var customer = await _workContext.GetCurrentCustomerAsync();
                var store = await _storeContext.GetCurrentStoreAsync();
                var cart = await _shoppingCartService.GetShoppingCartAsync(
                    customer, 
                    ShoppingCartType.ShoppingCart, 
                    store.Id);
                // An empty cart stops here, before any punchout data is read or cleared, so the
                // session remains usable for another attempt.
                if (!cart.Any())
                {
                    _logger.LogWarning("Punchout: checkout intercepted but cart is empty for customer {CustomerId}", customer.Id);
                    return new PunchoutCheckoutResult 
                    { 
                        Success = false, 
                        ErrorMessage = "Shopping cart is empty" 
                    };
                }

                var punchoutData = await GetSavedPunchoutDataAsync(customer, store.Id);
                // IsEmpty is only true when both the token and the API key are missing; see
                // GetSavedPunchoutDataAsync.
                if (punchoutData.IsEmpty)
                {
                    _logger.LogWarning("Punchout: checkout intercepted but no punchout data found for customer {CustomerId}", customer.Id);
                    return new PunchoutCheckoutResult 
                    { 
                        Success = false, 
                        ErrorMessage = "Punchout data not found" 
                    };
                }

                // The form data is built before clearing. If building throws, control jumps to the
                // catch and the saved attributes survive, so checkout can be retried.
                var formData = await BuildPunchoutFormDataAsync(cart, customer, punchoutData, store);
                var ReturnUrl = punchoutData.ReturnUrl;

                // Clearing makes this a one-shot checkout; a second call for the same customer
                // finds IsEmpty and fails with "Punchout data not found". The return URL and form
                // data were already copied from the in-memory punchoutData.
                await ClearPunchoutDataAsync(customer, store.Id);

                _logger.LogInformation("Punchout: checkout processed for customer {CustomerId}. Redirecting back to ERP", customer.Id);

                return new PunchoutCheckoutResult
                {
                    Success = true,
                    ReturnUrl = ReturnUrl,
                    FormData = formData,
                    Message = "Punchout checkout prepared successfully"
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Punchout: error processing checkout");
                return new PunchoutCheckoutResult 
                { 
                    Success = false, 
                    ErrorMessage = "Punchout checkout failed: " + ex.Message 
                };
            }
        }

        /// <summary>
        /// Reads the five per-store punchout attributes and wraps them with nulls turned into empty
        /// strings. An exception is logged and reported as IsEmpty so callers take the "not found"
        /// path.
        /// </summary>
        private async Task<PunchoutSessionData> GetSavedPunchoutDataAsync(Customer customer, int storeId)
        {
            try
            {
                var SessionToken = await _genericAttributeService.GetAttributeAsync<string>(
                    customer, 
                    PunchoutDefaults.PunchoutSessionTokenAttribute, 
                    storeId);
                
                var apiKey = await _genericAttributeService.GetAttributeAsync<string>(
                    customer, 
                    PunchoutDefaults.PunchoutApiKeyAttribute, 
                    storeId);
                
                var returnUrl = await _genericAttributeService.GetAttributeAsync<string>(
                    customer, 
                    PunchoutDefaults.PunchoutReturnUrlAttribute, 
                    storeId);
                
                var gatewayBaseUrl = await _genericAttributeService.GetAttributeAsync<string>(
                    customer, 
                    PunchoutDefaults.PunchoutGatewayBaseUrlAttribute, 
                    storeId);
                
                var Operation = await _genericAttributeService.GetAttributeAsync<string>(
                    customer, 
                    PunchoutDefaults.PunchoutOperationAttribute, 
                    storeId);

                return new PunchoutSessionData
                {
                    SessionToken = SessionToken ?? string.Empty,
                    Operation = Operation ?? string.Empty,
                    ApiKey = apiKey ?? string.Empty,
                    ReturnUrl = returnUrl ?? string.Empty,
                    GatewayBaseUrl = gatewayBaseUrl ?? string.Empty,
                    IsEmpty = string.IsNullOrEmpty(SessionToken) && string.IsNullOrEmpty(apiKey)
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Punchout: error retrieving saved punchout data for customer {CustomerId}", customer.Id);
                return new PunchoutSessionData { IsEmpty = true };
            }
        }

        /// <summary>
        /// Produces a flat dictionary in the bracketed field style, e.g. products[0][sku],
        /// products[0][price], after the session_token and api_key entries. Prices come from the
        /// prepared cart model, not the raw cart rows.
        /// </summary>
        private async Task<Dictionary<string, string>> BuildPunchoutFormDataAsync(IList<ShoppingCartItem> cart, Customer customer, PunchoutSessionData punchoutData, Store store)
        {
            // Base session data
            var formData = new Dictionary<string, string>
            {
                { "session_token", punchoutData.SessionToken },
                { "api_key", punchoutData.ApiKey }
            };

            // Prepare shopping cart model
            var model = new ShoppingCartModel();
            // The model factory computes each line's UnitPriceValue in the working currency, which
            // is why the currency code below comes from the same work context.
            model = await _shoppingCartModelFactory.PrepareShoppingCartModelAsync(model, cart, isEditable: true);
            var currency = await _workContext.GetWorkingCurrencyAsync();

            // The index advances only for emitted items, so skipped products leave no gaps: if the
            // first item's product is missing and the second exists, the second is written as
            // products[0].
            int i = 0;
            foreach (var item in model.Items)
            {
                var product = await _productService.GetProductByIdAsync(item.ProductId);
                if (product == null) continue;

                // A single category id per product is sent, as returned by the catalogue service.
                int categoryId = await _catalogueService.GetCategoryIdAsync(product);

                decimal productPrice = item.UnitPriceValue;
                string currencyCode = currency.CurrencyCode;
                var productManufacturers = await _manufacturerService.GetProductManufacturersByProductIdAsync(product.Id);
                // Only the first product-manufacturer mapping is used; when there is none, the
                // lookup receives id 0.
                var manufacturer = await _manufacturerService.GetManufacturerByIdAsync(productManufacturers?.FirstOrDefault()?.ManufacturerId ?? 0);

                formData[$"products[{i}][product_id]"] = product.Id.ToString();
                // Name and SKU are HTML-encoded, e.g. "A&B" becomes "A&amp;B", while manufacturer
                // name and other fields are sent as they are.
                formData[$"products[{i}][description]"] = HttpUtility.HtmlEncode(product.Name ?? string.Empty);
                formData[$"products[{i}][quantity]"] = item.Quantity.ToString();
                formData[$"products[{i}][sku]"] = HttpUtility.HtmlEncode(product.Sku ?? string.Empty);
                formData[$"products[{i}][category_ids]"] = categoryId.ToString();
                // Fixed two decimals with the invariant culture, e.g. 12.5 becomes "12.50" even
                // where the UI culture would write "12,50".
                formData[$"products[{i}][price]"] = productPrice.ToString("F2", CultureInfo.InvariantCulture);
                formData[$"products[{i}][currency]"] = currencyCode;
                formData[$"products[{i}][manufacturer_name]"] = manufacturer?.Name ?? string.Empty;

                i++;
            }

            return formData;
        }

        /// <summary>
        /// Writes null to the five per-store punchout attributes for the given store. The pending
        /// flag, snapshot, store id and login token saved under store 0 are left untouched.
        /// Failures are logged and swallowed, so callers cannot tell whether clearing succeeded.
        /// </summary>
        public async Task ClearPunchoutDataAsync(Customer customer, int storeId)
        {
            try
            {
                await _genericAttributeService.SaveAttributeAsync<string>(customer, PunchoutDefaults.PunchoutSessionTokenAttribute, null, storeId);
                await _genericAttributeService.SaveAttributeAsync<string>(customer, PunchoutDefaults.PunchoutApiKeyAttribute, null, storeId);
                await _genericAttributeService.SaveAttributeAsync<string>(customer, PunchoutDefaults.PunchoutReturnUrlAttribute, null, storeId);
                await _genericAttributeService.SaveAttributeAsync<string>(customer, PunchoutDefaults.PunchoutGatewayBaseUrlAttribute, null, storeId);
                await _genericAttributeService.SaveAttributeAsync<string>(customer, PunchoutDefaults.PunchoutOperationAttribute, null, storeId);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Punchout: error clearing punchout data for customer {CustomerId}", customer.Id);
            }
        }

        public async Task<(bool ok, string? error)> ValidateApiKeyAsync(string apiKey)
        {
            // Settings are loaded for the active store scope before the input is checked, so
            // configuration errors can be reported separately from a missing key.
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<PunchoutSettings>(storeScope);
            // Checks run in order: blank input, then blank configured key, then mismatch. A blank
            // input with no configured key therefore reports "API key missing".
            if (string.IsNullOrWhiteSpace(apiKey)) return (false, "API key missing");
            if (string.IsNullOrWhiteSpace(settings.ApiKey)) return (false, "API key not configured");
            // Ordinal comparison is exact and case-sensitive: "abc" does not match "ABC".
            if (!apiKey.Equals(settings.ApiKey, StringComparison.Ordinal)) return (false, "Invalid API key");
            return (true, null);
        }

        /// <summary>
        /// Persists setup data for the customer and returns a fresh login token. Request fields
        /// that are null are stored as empty strings, keeping later reads non-null.
        /// </summary>
        public async Task<string> SavePunchoutDataAsync(Customer clonedCustomer, PunchoutSetupRequest request, int storeId, string returnUrl, object cartItemsSnapshot)
        {
            // Serialize snapshot for persistence
            var snapshotJson = JsonSerializer.Serialize(cartItemsSnapshot);

            // Persist metadata on the cloned customer (backend reference)
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.PunchoutSessionTokenAttribute, request.SessionToken ?? string.Empty, storeId);
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.PunchoutApiKeyAttribute, request.ApiKey ?? string.Empty, storeId);
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.PunchoutGatewayBaseUrlAttribute, request.GatewayBaseUrl ?? string.Empty, storeId);
            // The return URL is stored as passed, with no null fallback, unlike the
            // request-derived values around it.
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.PunchoutReturnUrlAttribute, returnUrl, storeId);
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.PunchoutOperationAttribute, request.Operation ?? string.Empty, storeId);

            // Mark as punchout pending and store snapshot (tied to customer)
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.PunchoutPendingAttribute, true, 0);
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.PunchoutSnapshotAttribute, snapshotJson, 0);
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.PunchoutStoreIdAttribute, storeId, 0);

            // Disable cart merge for this specific login
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.DisableCartMergeForNextLoginAttribute, true, 0);

            // Short-lived one-time token and expiry
            var token = Guid.NewGuid().ToString("N");
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.PunchoutLoginTokenAttribute, token, 0);
            // Expiry is stored in UTC five minutes after saving; a reader must compare it against
            // UTC time.
            await _genericAttributeService.SaveAttributeAsync(clonedCustomer, PunchoutDefaults.PunchoutTokenExpiryUtcAttribute, DateTime.UtcNow.AddMinutes(5), 0);

            return token;
        }

        public string BuildReturnUrl(string gatewayBaseUrl)
        {
            var baseUrl = gatewayBaseUrl?.TrimEnd('/') ?? string.Empty;
            return !string.IsNullOrEmpty(baseUrl) ? baseUrl + "/start-sso-checkout" : string.Empty;
        }

        /// <summary>
        /// Returns the selected item's SupplierPartId only when the operation is "create" in any
        /// casing and the id is non-empty; every other case, including a null request, returns
        /// null.
        /// </summary>
        public string? GetSelectedItemSku(PunchoutSetupRequest request)
        {
            return string.Equals(request?.Operation, "create", StringComparison.OrdinalIgnoreCase)
                ? request?.SelectedItem?.SupplierPartId is { Length: > 0 } s ? s : null
                : null;
        }

        /// <summary>
        /// In-memory copy of the saved attributes used within a checkout; the defaults keep every
        /// string non-null even when the catch path sets only IsEmpty.
        /// </summary>
        private class PunchoutSessionData
        {
            public string SessionToken { get; set; } = string.Empty;
            public string Operation { get; set; } = string.Empty;
            public string ApiKey { get; set; } = string.Empty;
            public string ReturnUrl { get; set; } = string.Empty;
            public string GatewayBaseUrl { get; set; } = string.Empty;
            public bool IsEmpty { get; set; } = false;
        }
    }
}

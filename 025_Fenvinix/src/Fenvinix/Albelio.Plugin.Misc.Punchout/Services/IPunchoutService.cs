using System.Collections.Generic;
using System.Threading.Tasks;
using Albelio.Core.Domain.Customers;
using Albelio.Plugin.Misc.Punchout.Models;
using Microsoft.AspNetCore.Http;

namespace Albelio.Plugin.Misc.Punchout.Services
{
    /// <summary>
    /// The punchout session of a customer: its setup data, the shop's login URL, and the cart posted back to the ERP
    /// </summary>
    public interface IPunchoutService
    {
        string BuildSsoUrl(string username, string password, string selectedItemSku = null);

        Task<bool> IsPunchoutSessionAsync(HttpContext httpContext);

        Task<PunchoutCheckoutResult> ProcessPunchoutCheckoutAsync(HttpContext httpContext);

        Task<(bool ok, string? error)> ValidateApiKeyAsync(string apiKey);

        Task<string> SavePunchoutDataAsync(Customer clonedCustomer, PunchoutSetupRequest request, int storeId, string returnUrl, object cartItemsSnapshot);

        string BuildReturnUrl(string gatewayBaseUrl);

        string? GetSelectedItemSku(PunchoutSetupRequest request);
    }
}

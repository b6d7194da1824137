/*
 * Sets a default working currency once per web session from the visitor's IP address. For
 * addresses other than the IPv6 loopback whose looked-up country is not Indonesia, the work
 * context switches to currency id 1, and the outcome is stored in session state.
 */
using Albelio.Services.Directory;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Core;
using Albelio.Core.Domain.Directory;
using System.Web;

namespace Albelio.Services.Fenmetor.GeoLocation
{
    public class GeoLocationInfo : IGeoLocationInfo
    {
        private readonly ICurrencyService _currencyService;
        private readonly IWorkContext _workContext;
        private readonly IGeoLookupService _geoLookupService;

        public GeoLocationInfo(
            ICurrencyService currencyService,
            IWorkContext workContext,
            IGeoLookupService geoLookupService)
        {
            this._currencyService = currencyService;
            this._workContext = workContext;
            _geoLookupService = geoLookupService;
        }

        public void SetDefaultCurrencies(string ipAddress)
        {
            // The session key acts as a guard, so later requests in the same session skip the geo
            // lookup and the currency switch.
            if (HttpContext.Current.Session["IPADDRESS_CHECK"] == null)
            {
                // Stays "all" for loopback or Indonesian visitors, and the working currency is
                // left unchanged.
                string currency = "all";
                if (!ipAddress.Equals("::1") && !_geoLookupService.LookupCountryName(ipAddress).Equals("Indonesia", System.StringComparison.OrdinalIgnoreCase))
                {
                    var usdCurrency = _currencyService.GetCurrencyById(1); // USD
                    _workContext.WorkingCurrency = usdCurrency;
                    currency = "usd";
                }
                HttpContext.Current.Session["IPADDRESS_CHECK"] = currency;
            }
        }
    }
}

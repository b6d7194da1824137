using System.Linq;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Data;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Vendors;
using Albelio.Services.Authentication;
using Albelio.Services.Directory;
using Albelio.Services.Localization;

namespace Albelio.Web.Framework
{
    /// <summary>
    /// Work context of a web request: the signed-in customer and the working language
    /// </summary>
    public partial class WebWorkContext : IWorkContext
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ILanguageService _languageService;
        private readonly IRepository<Vendor> _vendorRepository;

        private Customer _cachedCustomer;
        private Language _cachedLanguage;
        private readonly ICurrencyService _currencyService;
        private readonly CurrencySettings _currencySettings;
        private Currency _cachedCurrency;
        private Vendor _cachedVendor;

        public WebWorkContext(IAuthenticationService authenticationService, ILanguageService languageService,
            ICurrencyService currencyService, CurrencySettings currencySettings, IRepository<Vendor> vendorRepository)
        {
            this._vendorRepository = vendorRepository;
            this._authenticationService = authenticationService;
            this._languageService = languageService;
            this._currencyService = currencyService;
            this._currencySettings = currencySettings;
        }

        public virtual Customer CurrentCustomer
        {
            get { return _cachedCustomer ?? (_cachedCustomer = _authenticationService.GetAuthenticatedCustomer()); }
            set { _cachedCustomer = value; }
        }

        /// <summary>
        /// The sign-in stand-in signs in one customer and does not switch to an impersonated one
        /// </summary>
        public virtual Customer OriginalCustomerIfImpersonated => null;

        /// <summary>
        /// The working language: the first published language
        /// </summary>
        public virtual Language WorkingLanguage
        {
            get { return _cachedLanguage ?? (_cachedLanguage = _languageService.GetAllLanguages().FirstOrDefault()); }
            set { _cachedLanguage = value; }
        }

        /// <summary>
        /// The working currency: the store's primary currency
        /// </summary>
        public virtual Currency WorkingCurrency
        {
            get { return _cachedCurrency ?? (_cachedCurrency = _currencyService.GetCurrencyById(_currencySettings.PrimaryStoreCurrencyId)); }
            set { _cachedCurrency = value; }
        }

        /// <summary>
        /// The vendor of the current customer, if it is active
        /// </summary>
        public virtual Vendor CurrentVendor
        {
            get
            {
                if (_cachedVendor != null || CurrentCustomer == null || CurrentCustomer.VendorId == 0)
                    return _cachedVendor;
                var vendor = _vendorRepository.GetById(CurrentCustomer.VendorId);
                if (vendor != null && vendor.Active && !vendor.Deleted)
                    _cachedVendor = vendor;
                return _cachedVendor;
            }
        }
    }
}

using System.Linq;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Localization;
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

        private Customer _cachedCustomer;
        private Language _cachedLanguage;
        private readonly ICurrencyService _currencyService;
        private readonly CurrencySettings _currencySettings;
        private Currency _cachedCurrency;

        public WebWorkContext(IAuthenticationService authenticationService, ILanguageService languageService,
            ICurrencyService currencyService, CurrencySettings currencySettings)
        {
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
        /// The working language: the first published language
        /// </summary>
        /// <summary>
        /// The sign-in stand-in signs in one customer and does not switch to an impersonated one
        /// </summary>
        public virtual Customer OriginalCustomerIfImpersonated => null;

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
    }
}

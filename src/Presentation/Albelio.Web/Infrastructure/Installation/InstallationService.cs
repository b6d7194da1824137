/*
 * Seeds a new database in one pass. InstallData does nothing when any store exists. Otherwise it
 * inserts the store, the English language, the currency and payment settings, the three system
 * customer roles and two customers. It then calls the partial seeding methods, installs the
 * permissions and adds two gift card products. The order is needed: customers look up roles, the
 * partial methods name language id 1, and InstallTasksData reads the e-mail account
 * InstallSpecialistsData creates. InstallPlugins runs separately and installs any plug-in whose
 * descriptor is not marked installed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Plugins;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Localization;
using Albelio.Services.Security;

namespace Albelio.Web.Infrastructure.Installation
{
    /// <summary>
    /// On first start (no store yet): the default store and language, the system customer roles,
    /// the administrator and a registered customer, and the permission records
    /// </summary>
    public partial class InstallationService : IInstallationService
    {
        /// <summary>
        /// Both customers get the e-mail as their username, and no password is set here.
        /// </summary>
        public const string AdminEmail = "admin@albelio.local";
        public const string CustomerEmail = "customer@albelio.local";

        private readonly IRepository<Store> _storeRepository;
        private readonly ILanguageService _languageService;
        private readonly ICustomerService _customerService;
        private readonly IPermissionService _permissionService;
        private readonly IRepository<Currency> _currencyRepository;
        private readonly ISettingService _settingService;
        private readonly ILocalizationService _localizationService;
        private readonly IPluginFinder _pluginFinder;
        private readonly IRepository<Product> _productRepository;

        public InstallationService(IRepository<Store> storeRepository, ILanguageService languageService,
            ICustomerService customerService, IPermissionService permissionService, IRepository<Currency> currencyRepository,
            ISettingService settingService, ILocalizationService localizationService, IPluginFinder pluginFinder,
            IRepository<Product> productRepository)
        {
            this._storeRepository = storeRepository;
            this._languageService = languageService;
            this._customerService = customerService;
            this._permissionService = permissionService;
            this._currencyRepository = currencyRepository;
            this._settingService = settingService;
            this._localizationService = localizationService;
            this._pluginFinder = pluginFinder;
            this._productRepository = productRepository;
        }

        public virtual void InstallData()
        {
            // The store table marks an installed database. Any store row skips the whole method,
            // so a run that stopped after the store insert is not resumed.
            if (_storeRepository.Table.Any())
                return;

            _storeRepository.Insert(new Store { Name = "Albelio", Url = "http://127.0.0.1:8080/", DisplayOrder = 1 });
            var language = new Language
            {
                Name = "English", LanguageCulture = "en-US", UniqueSeoCode = "en", Published = true, DisplayOrder = 1
            };
            // InsertLanguage leaves the new Id on the object, and the resource below uses it right
            // away. On an empty table this is id 1, the id the partial methods write directly.
            _languageService.InsertLanguage(language);
            _localizationService.InsertLocaleStringResource(new LocaleStringResource
            {
                LanguageId = language.Id, ResourceName = "Admin.Plugins.Saved", ResourceValue = "The plugin has been updated successfully."
            });

            //the store's currency and the payment methods of the payment plug-ins
            var currency = new Currency { Name = "US Dollar", CurrencyCode = "USD", DisplayLocale = "en-US", Published = true };
            // Inserted first so its Id exists when it is saved as the primary currency.
            _currencyRepository.Insert(currency);
            _settingService.SaveSetting(new CurrencySettings { PrimaryStoreCurrencyId = currency.Id });
            // Only these three system names are stored as active payment methods.
            _settingService.SaveSetting(new PaymentSettings
            {
                ActivePaymentMethodSystemNames = new List<string> { "Payments.WelmeMex", "Payments.IxtaVel", "Payments.OmniKassa" }
            });

            // The roles are created before any customer, since InstallCustomer looks them up by
            // system name.
            foreach (var systemName in new[] { SystemCustomerRoleNames.Administrators, SystemCustomerRoleNames.Registered, SystemCustomerRoleNames.Guests })
                _customerService.InsertCustomerRole(new CustomerRole { Name = systemName, SystemName = systemName, Active = true, IsSystemRole = true });

            // The administrator gets both the Administrators and the Registered role; the second
            // customer gets only Registered.
            InstallCustomer(AdminEmail, SystemCustomerRoleNames.Administrators, SystemCustomerRoleNames.Registered);
            InstallCustomer(CustomerEmail, SystemCustomerRoleNames.Registered);
            InstallSpecialistsData();
            InstallQuestionnairesData();
            InstallCampaignsAndReportsData();
            InstallTasksData();

            // Runs after the system roles exist.
            _permissionService.InstallPermissions(new StandardPermissionProvider());

            //the e-gift card products the gift card pages buy (ids 2 and 3)
            _productRepository.Insert(new Product { Id = 2, Name = "E-gift card by value", IsGiftCard = true, GiftCardType = GiftCardType.ByValue, Published = true, CreatedOnUtc = DateTime.UtcNow });
            _productRepository.Insert(new Product { Id = 3, Name = "E-gift card by quantity", IsGiftCard = true, GiftCardType = GiftCardType.ByQuantity, Published = true, CreatedOnUtc = DateTime.UtcNow });
        }

        /// <summary>
        /// Installs each plug-in that is not installed yet (its settings, locale resources and sample data)
        /// </summary>
        public virtual void InstallPlugins()
        {
            // ToList takes a snapshot before any Install call, so installing does not change the
            // sequence being enumerated.
            foreach (var plugin in _pluginFinder.GetPlugins<IPlugin>(false).Where(p => !p.PluginDescriptor.Installed).ToList())
                plugin.Install();
        }

        protected virtual void InstallCustomer(string email, params string[] roleSystemNames)
        {
            // Each customer gets a new random Guid, and the e-mail doubles as the username.
            var customer = new Customer
            {
                CustomerGuid = Guid.NewGuid(), Email = email, Username = email, Active = true, CreatedOnUtc = DateTime.UtcNow
            };
            // The roles are attached before InsertCustomer, so they are stored with the customer;
            // they must already exist by these system names.
            foreach (var role in roleSystemNames.Select(_customerService.GetCustomerRoleBySystemName))
                customer.CustomerRoles.Add(role);
            _customerService.InsertCustomer(customer);
        }
    }
}

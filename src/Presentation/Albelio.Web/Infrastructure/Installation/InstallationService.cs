using System;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Stores;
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
        public const string AdminEmail = "admin@albelio.local";
        public const string CustomerEmail = "customer@albelio.local";

        private readonly IRepository<Store> _storeRepository;
        private readonly ILanguageService _languageService;
        private readonly ICustomerService _customerService;
        private readonly IPermissionService _permissionService;

        public InstallationService(IRepository<Store> storeRepository, ILanguageService languageService,
            ICustomerService customerService, IPermissionService permissionService)
        {
            this._storeRepository = storeRepository;
            this._languageService = languageService;
            this._customerService = customerService;
            this._permissionService = permissionService;
        }

        public virtual void InstallData()
        {
            if (_storeRepository.Table.Any())
                return;

            _storeRepository.Insert(new Store { Name = "Albelio", Url = "http://127.0.0.1:8080/", DisplayOrder = 1 });
            _languageService.InsertLanguage(new Language
            {
                Name = "English", LanguageCulture = "en-US", UniqueSeoCode = "en", Published = true, DisplayOrder = 1
            });

            foreach (var systemName in new[] { SystemCustomerRoleNames.Administrators, SystemCustomerRoleNames.Registered, SystemCustomerRoleNames.Guests })
                _customerService.InsertCustomerRole(new CustomerRole { Name = systemName, SystemName = systemName, Active = true, IsSystemRole = true });

            InstallCustomer(AdminEmail, SystemCustomerRoleNames.Administrators, SystemCustomerRoleNames.Registered);
            InstallCustomer(CustomerEmail, SystemCustomerRoleNames.Registered);
            InstallSpecialistsData();

            _permissionService.InstallPermissions(new StandardPermissionProvider());
        }

        protected virtual void InstallCustomer(string email, params string[] roleSystemNames)
        {
            var customer = new Customer
            {
                CustomerGuid = Guid.NewGuid(), Email = email, Username = email, Active = true, CreatedOnUtc = DateTime.UtcNow
            };
            foreach (var role in roleSystemNames.Select(_customerService.GetCustomerRoleBySystemName))
                customer.CustomerRoles.Add(role);
            _customerService.InsertCustomer(customer);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Common;
using Albelio.Services.Events;

namespace Albelio.Services.Customers
{
    /// <summary>
    /// Customer service
    /// </summary>
    public partial class CustomerService : ICustomerService
    {
        private readonly IRepository<Customer> _customerRepository;
        private readonly IRepository<CustomerRole> _customerRoleRepository;
        private readonly IRepository<RepresentedCustomer> _representedCustomerRepository;
        private readonly IEventPublisher _eventPublisher;
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly IRepository<GDPRConsentDocument> _gdprConsentDocumentRepository;

        public CustomerService(IRepository<Customer> customerRepository,
            IRepository<CustomerRole> customerRoleRepository, IRepository<RepresentedCustomer> representedCustomerRepository,
            IEventPublisher eventPublisher, IGenericAttributeService genericAttributeService,
            IRepository<GDPRConsentDocument> gdprConsentDocumentRepository)
        {
            this._customerRepository = customerRepository;
            this._customerRoleRepository = customerRoleRepository;
            this._representedCustomerRepository = representedCustomerRepository;
            this._eventPublisher = eventPublisher;
            this._gdprConsentDocumentRepository = gdprConsentDocumentRepository;
            this._genericAttributeService = genericAttributeService;
        }

        public virtual void ResetCheckoutData(Customer customer, int storeId, bool clearCouponCodes = false, bool clearCheckoutAttributes = false,
            bool clearRewardPoints = true, bool clearShippingMethod = true, bool clearPaymentMethod = true)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));

            if (clearPaymentMethod)
                _genericAttributeService.SaveAttribute<string>(customer, SystemCustomerAttributeNames.SelectedPaymentMethod, null, storeId);
        }

        public virtual Customer GetCustomerByEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return null;
            return _customerRepository.Table.FirstOrDefault(c => !c.Deleted && c.Email == email);
        }

        public virtual void InsertCustomer(Customer customer)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));
            _customerRepository.Insert(customer);
            _eventPublisher.EntityInserted(customer);
        }

        public virtual CustomerRole GetCustomerRoleBySystemName(string systemName)
        {
            if (string.IsNullOrWhiteSpace(systemName))
                return null;
            return _customerRoleRepository.Table.FirstOrDefault(cr => cr.SystemName == systemName);
        }

        public virtual void InsertCustomerRole(CustomerRole customerRole)
        {
            if (customerRole == null)
                throw new ArgumentNullException(nameof(customerRole));
            _customerRoleRepository.Insert(customerRole);
            _eventPublisher.EntityInserted(customerRole);
        }

        public virtual Customer GetCustomerById(int customerId)
        {
            if (customerId == 0)
                return null;
            return _customerRepository.GetById(customerId);
        }

        public virtual IList<Customer> GetCustomersByIds(int[] customerIds)
        {
            if (customerIds == null || customerIds.Length == 0)
                return new List<Customer>();
            return _customerRepository.Table.Where(c => customerIds.Contains(c.Id)).ToList();
        }

        public virtual void UpdateCustomer(Customer customer)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));
            _customerRepository.Update(customer);
            _eventPublisher.EntityUpdated(customer);
        }

        public virtual IList<string> GetCustomersFilesAcceptedExtensions(bool onlyImages)
        {
            var images = new List<string> { ".jpg", ".jpeg", ".png" };
            return onlyImages ? images : images.Concat(new[] { ".pdf", ".doc", ".docx", ".xls", ".xlsx" }).ToList();
        }

        public virtual IQueryable<RepresentedCustomer> GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(int legalSupervisorId)
        {
            return _representedCustomerRepository.Table.Where(rc => rc.LegalSupervisorId == legalSupervisorId);
        }

        public virtual IList<RepresentedCustomer> GetCurrentRepresentedCustomersByLegalSupervisorId(int legalSupervisorId)
        {
            return GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(legalSupervisorId).ToList();
        }

        public virtual IList<Customer> GetSupervisedCustomersBySupervisorCustomerId(int legalSupervisorId)
        {
            var now = DateTime.UtcNow;
            var ids = GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(legalSupervisorId)
                .Where(rc => rc.StartingFromDateUtc <= now && (!rc.UntilDateUtc.HasValue || now <= rc.UntilDateUtc.Value))
                .Select(rc => rc.RepresentedCustomerId).ToList();
            return _customerRepository.Table.Where(c => ids.Contains(c.Id)).ToList();
        }

        public virtual Customer GetLegalSupervisorByRepresentedCustomerId(int representedCustomerId)
        {
            var now = DateTime.UtcNow;
            var representation = _representedCustomerRepository.Table.FirstOrDefault(rc => rc.RepresentedCustomerId == representedCustomerId
                && rc.StartingFromDateUtc <= now && (!rc.UntilDateUtc.HasValue || now <= rc.UntilDateUtc.Value));
            return representation == null ? null : GetCustomerById(representation.LegalSupervisorId);
        }

        /// <summary>
        /// The customers whose lockout has ended (locked out until a date that has passed)
        /// </summary>
        public virtual IList<Customer> GetCustomersToUnlock()
        {
            var now = DateTime.UtcNow;
            return _customerRepository.Table.Where(c => c.LockedOutOnUtc.HasValue && c.LockedOutOnUtc.Value <= now).ToList();
        }

        public virtual IList<GDPRConsentDocument> GetGDPRConsentDocuments(int customerId)
        {
            return _gdprConsentDocumentRepository.Table.Where(d => d.CustomerId == customerId).ToList();
        }
    }
}

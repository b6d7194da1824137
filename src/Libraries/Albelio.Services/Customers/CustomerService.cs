/*
 * Reads and writes customers, customer roles, legal representations and GDPR consent documents
 * through their repositories, publishing an inserted or updated event after each customer or role
 * write. Search filters on generic attributes (date of birth, phone, ZIP code) are built as
 * subqueries on the attribute table and joined into the customer query, so the whole search stays
 * one deferred query until paging. A representation is active while the current UTC time lies
 * between its start date and its optional end date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Orders;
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
        /// <summary>
        /// The attribute service is used to write attributes, while this raw repository lets
        /// searches compose attribute conditions into the customer query.
        /// </summary>
        private readonly IRepository<GenericAttribute> _genericAttributeRepository;

        public CustomerService(IRepository<Customer> customerRepository,
            IRepository<CustomerRole> customerRoleRepository, IRepository<RepresentedCustomer> representedCustomerRepository,
            IEventPublisher eventPublisher, IGenericAttributeService genericAttributeService,
            IRepository<GDPRConsentDocument> gdprConsentDocumentRepository, IRepository<GenericAttribute> genericAttributeRepository)
        {
            this._customerRepository = customerRepository;
            this._customerRoleRepository = customerRoleRepository;
            this._representedCustomerRepository = representedCustomerRepository;
            this._eventPublisher = eventPublisher;
            this._gdprConsentDocumentRepository = gdprConsentDocumentRepository;
            this._genericAttributeService = genericAttributeService;
            this._genericAttributeRepository = genericAttributeRepository;
        }

        public virtual void ResetCheckoutData(Customer customer, int storeId, bool clearCouponCodes = false, bool clearCheckoutAttributes = false,
            bool clearRewardPoints = true, bool clearShippingMethod = true, bool clearPaymentMethod = true)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));

            // Saving null as the selected payment method for this store clears the customer's
            // choice there.
            if (clearPaymentMethod)
                _genericAttributeService.SaveAttribute<string>(customer, SystemCustomerAttributeNames.SelectedPaymentMethod, null, storeId);
        }

        public virtual Customer GetCustomerByEmail(string email)
        {
            // Blank input returns null without a query. Deleted customers are skipped and the
            // match is exact, so an email yields at most the first live customer found.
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

        public virtual IPagedList<Customer> GetAllCustomers(DateTime? createdFromUtc = null, DateTime? createdToUtc = null, int affiliateId = 0, int vendorId = 0,
            int[] customerRoleIds = null, string email = null, string username = null, string firstName = null, string lastName = null,
            int dayOfBirth = 0, int monthOfBirth = 0, string company = null, string phone = null, string zipPostalCode = null,
            bool loadOnlyWithShoppingCart = false, ShoppingCartType? sct = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Each given filter adds one more Where, so all of them must hold together, and
            // deleted customers never appear. The created dates bound the range inclusively at
            // both ends.
            var query = _customerRepository.Table.Where(c => !c.Deleted);
            if (createdFromUtc.HasValue)
                query = query.Where(c => createdFromUtc.Value <= c.CreatedOnUtc);
            if (createdToUtc.HasValue)
                query = query.Where(c => createdToUtc.Value >= c.CreatedOnUtc);
            if (vendorId > 0)
                query = query.Where(c => vendorId == c.VendorId);
            // A customer matches when any one of its roles is among the given ids.
            if (customerRoleIds != null && customerRoleIds.Length > 0)
                query = query.Where(c => c.CustomerRoles.Any(cr => customerRoleIds.Contains(cr.Id)));
            // Text filters match substrings, so the email filter "ann" also matches "joanne".
            if (!string.IsNullOrWhiteSpace(email))
                query = query.Where(c => c.Email.Contains(email));
            if (!string.IsNullOrWhiteSpace(username))
                query = query.Where(c => c.Username.Contains(username));
            if (!string.IsNullOrWhiteSpace(firstName))
                query = query.Where(c => c.FirstName.Contains(firstName));
            if (!string.IsNullOrWhiteSpace(lastName))
                query = query.Where(c => c.LastName.Contains(lastName));
            // The date of birth is kept as yyyy-MM-dd text: characters 5-6 hold the month and 8-9
            // the day, each compared with the zero-padded number. For 1990-07-04, monthOfBirth 7
            // gives "07" and matches. A zero part is not checked, and values shorter than ten
            // characters never match.
            if (dayOfBirth > 0 || monthOfBirth > 0)
            {
                var month = monthOfBirth.ToString("00");
                var day = dayOfBirth.ToString("00");
                query = WithAttribute(query, SystemCustomerAttributeNames.DateOfBirth, ga => ga.Value.Length >= 10
                    && (monthOfBirth == 0 || ga.Value.Substring(5, 2) == month) && (dayOfBirth == 0 || ga.Value.Substring(8, 2) == day));
            }
            if (!string.IsNullOrWhiteSpace(phone))
                query = WithAttribute(query, SystemCustomerAttributeNames.Phone, ga => ga.Value.Contains(phone));
            if (!string.IsNullOrWhiteSpace(zipPostalCode))
                query = WithAttribute(query, SystemCustomerAttributeNames.ZipPostalCode, ga => ga.Value.Contains(zipPostalCode));
            // Without a cart type any cart item qualifies; with one, only items of that type do.
            if (loadOnlyWithShoppingCart)
                query = query.Where(c => c.ShoppingCartItems.Any(sci => !sct.HasValue || sci.ShoppingCartTypeId == (int)sct.Value));

            // The newest customers come first. With the default page size of int.MaxValue, one
            // page holds every match.
            return new PagedList<Customer>(query.OrderByDescending(c => c.CreatedOnUtc), pageIndex, pageSize);
        }

        /// <summary>
        /// The customers who have the generic attribute of a key whose value matches
        /// </summary>
        protected virtual IQueryable<Customer> WithAttribute(IQueryable<Customer> customers, string key, Expression<Func<GenericAttribute, bool>> valueMatches)
        {
            // Attributes belong to customers through KeyGroup "Customer" and EntityId. The
            // caller's value condition is applied to that set, and a customer is kept when at
            // least one of its attributes matches. The queries stay deferred, so this adds a
            // condition rather than loading rows.
            var attributes = _genericAttributeRepository.Table.Where(ga => ga.KeyGroup == "Customer" && ga.Key == key).Where(valueMatches);
            return customers.Where(c => attributes.Any(ga => ga.EntityId == c.Id));
        }

        public virtual IList<CustomerRole> GetAllCustomerRoles(bool showHidden = false)
        {
            // Inactive roles are included only when showHidden is set; the roles come sorted by
            // name.
            return _customerRoleRepository.Table.Where(cr => showHidden || cr.Active).OrderBy(cr => cr.Name).ToList();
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
            // Id 0 returns null without touching the repository.
            if (customerId == 0)
                return null;
            return _customerRepository.GetById(customerId);
        }

        public virtual IList<Customer> GetCustomersByIds(int[] customerIds)
        {
            // Null or empty input yields an empty list. The result is not put in the order of the
            // given ids.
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
            // A new list is built on each call. With onlyImages false, the three image extensions
            // come first and the five document ones follow, eight in all.
            var images = new List<string> { ".jpg", ".jpeg", ".png" };
            return onlyImages ? images : images.Concat(new[] { ".pdf", ".doc", ".docx", ".xls", ".xlsx" }).ToList();
        }

        public virtual IQueryable<RepresentedCustomer> GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(int legalSupervisorId)
        {
            // Returns every representation record of the supervisor, whatever its dates, as a
            // query that callers can refine further.
            return _representedCustomerRepository.Table.Where(rc => rc.LegalSupervisorId == legalSupervisorId);
        }

        public virtual IList<RepresentedCustomer> GetCurrentRepresentedCustomersByLegalSupervisorId(int legalSupervisorId)
        {
            return GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(legalSupervisorId).ToList();
        }

        public virtual IList<Customer> GetSupervisedCustomersBySupervisorCustomerId(int legalSupervisorId)
        {
            var now = DateTime.UtcNow;
            // A representation counts while its start is at or before now and its end, when set,
            // is at or after now. The represented ids are loaded first, and the customers are then
            // fetched in a second query.
            var ids = GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(legalSupervisorId)
                .Where(rc => rc.StartingFromDateUtc <= now && (!rc.UntilDateUtc.HasValue || now <= rc.UntilDateUtc.Value))
                .Select(rc => rc.RepresentedCustomerId).ToList();
            return _customerRepository.Table.Where(c => ids.Contains(c.Id)).ToList();
        }

        public virtual Customer GetLegalSupervisorByRepresentedCustomerId(int representedCustomerId)
        {
            var now = DateTime.UtcNow;
            // One active representation is taken; if several match, no ordering decides which one
            // comes first. Without an active one, null is returned.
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
            // A lockout date at or before now means the lockout has ended. Customers who were
            // never locked out have no date and are left out.
            return _customerRepository.Table.Where(c => c.LockedOutOnUtc.HasValue && c.LockedOutOnUtc.Value <= now).ToList();
        }

        public virtual IList<GDPRConsentDocument> GetGDPRConsentDocuments(int customerId)
        {
            return _gdprConsentDocumentRepository.Table.Where(d => d.CustomerId == customerId).ToList();
        }
    }
}

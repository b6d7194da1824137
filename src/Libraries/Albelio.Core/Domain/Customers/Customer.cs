/*
 * Customer account holding identity, login and lockout data, billing address, vendor link, roles
 * and cart items. Role and cart collections are created on first access, so callers never see them
 * null.
 */
using System;
using System.Collections.Generic;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Orders;

namespace Albelio.Core.Domain.Customers
{
    /// <summary>
    /// Represents a customer
    /// </summary>
    public partial class Customer : BaseEntity
    {
        private ICollection<CustomerRole> _customerRoles;
        private ICollection<ShoppingCartItem> _shoppingCartItems;

        public Guid CustomerGuid { get; set; }

        public string Username { get; set; }

        public string Email { get; set; }

        public bool Active { get; set; }

        public bool Deleted { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public DateTime LastActivityDateUtc { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Null parts read as empty, so FirstName "Ann" with no LastName gives "Ann " with a
        /// trailing space.
        /// </summary>
        public string FullName => $"{FirstName} {LastName}";

        /// <summary>
        /// Gets or sets the personal identification number
        /// </summary>
        public string PIN { get; set; }

        public bool IsAnonymized { get; set; }

        public string LastIpAddress { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Numeric id of the PasswordFormat enum (0 Clear, 1 Hashed) in which Password is kept.
        /// </summary>
        public int PasswordFormatId { get; set; }

        public string PasswordSalt { get; set; }

        public bool? Enabled2FA { get; set; }

        /// <summary>
        /// Short counter of failed logins; CustomerSettings.MaxFailedLoginTriesAllowed defaults to
        /// 5.
        /// </summary>
        public short FailedLoginCount { get; set; }

        public DateTime? LockedOutOnUtc { get; set; }

        public int? BillingAddressId { get; set; }

        /// <summary>
        /// Gets or sets the vendor the customer is (0 for none)
        /// </summary>
        public int VendorId { get; set; }

        public virtual Address BillingAddress { get; set; }

        public virtual ICollection<ShoppingCartItem> ShoppingCartItems
        {
            // The list is created once on first get, and the protected setter lets a subclass
            // supply its own collection.
            get { return _shoppingCartItems ?? (_shoppingCartItems = new List<ShoppingCartItem>()); }
            protected set { _shoppingCartItems = value; }
        }

        public virtual ICollection<CustomerRole> CustomerRoles
        {
            // CustomerExtensions.IsInCustomerRole searches this collection, so an empty list means
            // the customer is in no role.
            get { return _customerRoles ?? (_customerRoles = new List<CustomerRole>()); }
            protected set { _customerRoles = value; }
        }
    }
}

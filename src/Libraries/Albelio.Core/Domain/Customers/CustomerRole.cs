/*
 * Customer role with a display name, an active flag and a system name, plus its permission
 * records.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Security;

namespace Albelio.Core.Domain.Customers
{
    /// <summary>
    /// Represents a customer role
    /// </summary>
    public partial class CustomerRole : BaseEntity
    {
        private ICollection<PermissionRecord> _permissionRecords;

        public string Name { get; set; }

        /// <summary>
        /// When a role is inactive, IsInCustomerRole skips it unless asked to include inactive
        /// roles.
        /// </summary>
        public bool Active { get; set; }

        public bool IsSystemRole { get; set; }

        public string SystemName { get; set; }

        public virtual ICollection<PermissionRecord> PermissionRecords
        {
            // The permission list is created on first access, so it is never null.
            get { return _permissionRecords ?? (_permissionRecords = new List<PermissionRecord>()); }
            protected set { _permissionRecords = value; }
        }
    }
}

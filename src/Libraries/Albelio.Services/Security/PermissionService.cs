/*
 * Checks permissions against a customer's active roles and installs the standard permission
 * records. Authorize reduces a record to its SystemName and tests the current customer.
 * InstallPermissions creates missing records and grants them to their roles; it can be run again
 * without duplicating records or grants.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Security;

namespace Albelio.Services.Security
{
    /// <summary>
    /// Permission service
    /// </summary>
    public partial class PermissionService : IPermissionService
    {
        private readonly IRepository<PermissionRecord> _permissionRecordRepository;
        private readonly IRepository<CustomerRole> _customerRoleRepository;
        private readonly IWorkContext _workContext;

        public PermissionService(IRepository<PermissionRecord> permissionRecordRepository,
            IRepository<CustomerRole> customerRoleRepository, IWorkContext workContext)
        {
            this._permissionRecordRepository = permissionRecordRepository;
            this._customerRoleRepository = customerRoleRepository;
            this._workContext = workContext;
        }

        public virtual bool Authorize(PermissionRecord permission)
        {
            // A null permission is denied instead of throwing.
            return permission != null && Authorize(permission.SystemName, _workContext.CurrentCustomer);
        }

        public virtual bool Authorize(string permissionRecordSystemName, Customer customer)
        {
            // An empty name or a missing customer is denied.
            if (string.IsNullOrEmpty(permissionRecordSystemName) || customer == null)
                return false;

            // Inactive roles grant nothing; names are compared ignoring case, so "manageorders"
            // matches "ManageOrders".
            return customer.CustomerRoles.Where(role => role.Active)
                .Any(role => role.PermissionRecords.Any(p => p.SystemName.Equals(permissionRecordSystemName, StringComparison.InvariantCultureIgnoreCase)));
        }

        public virtual void InstallPermissions(StandardPermissionProvider permissionProvider)
        {
            foreach (var defaultPermission in permissionProvider.GetDefaultPermissions())
            {
                // The dictionary keys are role system names; when no role has that name, the
                // records are still created but granted to no one.
                var role = _customerRoleRepository.Table.FirstOrDefault(r => r.SystemName == defaultPermission.Key);
                foreach (var permission in defaultPermission.Value)
                {
                    var record = _permissionRecordRepository.Table.FirstOrDefault(p => p.SystemName == permission.SystemName);
                    // An existing record is reused by SystemName, so a second install inserts no
                    // duplicates; a new row copies name, system name and category instead of
                    // inserting the shared static instance.
                    if (record == null)
                    {
                        record = new PermissionRecord { Name = permission.Name, SystemName = permission.SystemName, Category = permission.Category };
                        _permissionRecordRepository.Insert(record);
                    }
                    // The Contains check keeps a role from receiving the same record twice.
                    if (role != null && !role.PermissionRecords.Contains(record))
                    {
                        role.PermissionRecords.Add(record);
                        _customerRoleRepository.Update(role);
                    }
                }
            }
        }
    }
}

using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Security;

namespace Albelio.Services.Security
{
    /// <summary>
    /// Permission service
    /// </summary>
    public partial interface IPermissionService
    {
        /// <summary>
        /// Whether the current customer has the permission
        /// </summary>
        bool Authorize(PermissionRecord permission);

        /// <summary>
        /// Whether the customer has the permission through one of its active roles
        /// </summary>
        bool Authorize(string permissionRecordSystemName, Customer customer);

        /// <summary>
        /// Adds the permission records of a provider that are not there yet, each granted to its default roles
        /// </summary>
        void InstallPermissions(StandardPermissionProvider permissionProvider);
    }
}

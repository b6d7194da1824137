using System.Collections.Generic;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Security;

namespace Albelio.Services.Security
{
    /// <summary>
    /// The standard permissions and the roles they are granted to on installation
    /// </summary>
    public partial class StandardPermissionProvider
    {
        public static readonly PermissionRecord AccessAdminPanel = new PermissionRecord { Name = "Access admin area", SystemName = "AccessAdminPanel", Category = "Standard" };
        public static readonly PermissionRecord ManageNews = new PermissionRecord { Name = "Admin area. Manage News", SystemName = "ManageNews", Category = "Content Management" };

        public virtual IDictionary<string, PermissionRecord[]> GetDefaultPermissions()
        {
            return new Dictionary<string, PermissionRecord[]>
            {
                { SystemCustomerRoleNames.Administrators, new[] { AccessAdminPanel, ManageNews } }
            };
        }
    }
}

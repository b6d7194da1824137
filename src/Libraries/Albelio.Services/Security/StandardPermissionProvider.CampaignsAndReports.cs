/*
 * Declares more of StandardPermissionProvider's shared permission records: customers, campaigns,
 * activity reports and document templates.
 */
using Albelio.Core.Domain.Security;

namespace Albelio.Services.Security
{
    public partial class StandardPermissionProvider
    {
        /// <summary>
        /// None of these six records appears in the base GetDefaultPermissions, so
        /// InstallPermissions neither creates nor grants them unless an override adds them.
        /// </summary>
        public static readonly PermissionRecord ManageCustomers = new PermissionRecord { Name = "Admin area. Manage Customers", SystemName = "ManageCustomers", Category = "Customers" };
        public static readonly PermissionRecord ManageCampaigns = new PermissionRecord { Name = "Admin area. Manage Campaigns", SystemName = "ManageCampaigns", Category = "Promo" };
        public static readonly PermissionRecord ManageActivityReports = new PermissionRecord { Name = "Admin area. Manage Activity Reports", SystemName = "ManageActivityReports", Category = "Reports" };
        public static readonly PermissionRecord ManagePDFTemplates = new PermissionRecord { Name = "Admin area. Manage PDF Templates", SystemName = "ManagePDFTemplates", Category = "Content Management" };
        public static readonly PermissionRecord ManageMedicalDocTemplate = new PermissionRecord { Name = "Admin area. Manage Medical Document Template", SystemName = "ManageMedicalDocTemplate", Category = "Content Management" };
        public static readonly PermissionRecord ManageProformaInvoiceTemplate = new PermissionRecord { Name = "Admin area. Manage Proforma Invoice Template", SystemName = "ManageProformaInvoiceTemplate", Category = "Content Management" };
    }
}

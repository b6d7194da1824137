/*
 * Defines the standard permission records as shared static instances and maps role system names to
 * the records each role gets on installation. GetDefaultPermissions also draws on fields declared
 * in the other partial parts of this class. PermissionService.InstallPermissions reads that map,
 * creates any records still missing and grants them to the named roles.
 */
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
        /// <summary>
        /// SystemName is the key: Authorize compares it ignoring case and InstallPermissions looks
        /// records up by it, so renaming one creates a fresh record on the next install while the
        /// old row stays.
        /// </summary>
        public static readonly PermissionRecord AccessAdminPanel = new PermissionRecord { Name = "Access admin area", SystemName = "AccessAdminPanel", Category = "Standard" };
        public static readonly PermissionRecord ManageNews = new PermissionRecord { Name = "Admin area. Manage News", SystemName = "ManageNews", Category = "Content Management" };
        public static readonly PermissionRecord ManageSpecialists = new PermissionRecord { Name = "Admin area. Manage Specialists", SystemName = "ManageSpecialists", Category = "Specialists" };
        public static readonly PermissionRecord ManageOnlineConsultationTypes = new PermissionRecord { Name = "Admin area. Manage Online Consultation Types", SystemName = "ManageOnlineConsultationTypes", Category = "Specialists" };
        public static readonly PermissionRecord ManageLanguages = new PermissionRecord { Name = "Admin area. Manage Languages", SystemName = "ManageLanguages", Category = "Configuration" };
        public static readonly PermissionRecord AllowCustomerImpersonation = new PermissionRecord { Name = "Admin area. Allow Customer Impersonation", SystemName = "AllowCustomerImpersonation", Category = "Customers" };
        public static readonly PermissionRecord ManageTopics = new PermissionRecord { Name = "Admin area. Manage Topics", SystemName = "ManageTopics", Category = "Content Management" };
        public static readonly PermissionRecord ManageCategories = new PermissionRecord { Name = "Admin area. Manage Categories", SystemName = "ManageCategories", Category = "Catalog" };
        public static readonly PermissionRecord ManageOrders = new PermissionRecord { Name = "Admin area. Manage Orders", SystemName = "ManageOrders", Category = "Orders" };
        public static readonly PermissionRecord OrderCountryReport = new PermissionRecord { Name = "Admin area. Access order country report", SystemName = "OrderCountryReport", Category = "Orders" };

        /// <summary>
        /// Builds a new dictionary on each call; only Administrators is listed, with 14 records,
        /// and the method is virtual so a subclass can change the mapping.
        /// </summary>
        public virtual IDictionary<string, PermissionRecord[]> GetDefaultPermissions()
        {
            return new Dictionary<string, PermissionRecord[]>
            {
                { SystemCustomerRoleNames.Administrators, new[] { AccessAdminPanel, ManageNews, ManageSpecialists, ManageOnlineConsultationTypes, ManageLanguages, AllowCustomerImpersonation,
                    ManageQuestionnaires, ManageCompanies, ManageFrequentlyAskedQuestions, ManageVitalParameters,
                    ManageTopics, ManageCategories, ManageOrders, OrderCountryReport } }
            };
        }
    }
}

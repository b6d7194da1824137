/*
 * Declares the questionnaire, company, FAQ and vital-parameter permission records of
 * StandardPermissionProvider; all four are in the Administrators entry of GetDefaultPermissions.
 */
using Albelio.Core.Domain.Security;

namespace Albelio.Services.Security
{
    public partial class StandardPermissionProvider
    {
        /// <summary>
        /// SystemName is what Authorize and InstallPermissions match on; changing it means a new
        /// record on the next install.
        /// </summary>
        public static readonly PermissionRecord ManageQuestionnaires = new PermissionRecord { Name = "Admin area. Manage Questionnaires", SystemName = "ManageQuestionnaires", Category = "Specialists" };
        public static readonly PermissionRecord ManageCompanies = new PermissionRecord { Name = "Admin area. Manage Companies", SystemName = "ManageCompanies", Category = "Specialists" };
        public static readonly PermissionRecord ManageFrequentlyAskedQuestions = new PermissionRecord { Name = "Admin area. Manage Frequently Asked Questions", SystemName = "ManageFrequentlyAskedQuestions", Category = "Content Management" };
        public static readonly PermissionRecord ManageVitalParameters = new PermissionRecord { Name = "Admin area. Manage Vital Parameters", SystemName = "ManageVitalParameters", Category = "Specialists" };
    }
}

/*
 * Deleted-state filter with Description keys; All is zero and so the default, NotDeleted 1,
 * Deleted 2.
 */
using System.ComponentModel;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public enum OnlineNutritionistDeletedStatus
    {
        [Description("Admin.Deleted.Status.All")]
        All = 0,
        [Description("Admin.Deleted.Status.NotDeleted")]
        NotDeleted = 1,
        [Description("Admin.Deleted.Status.Deleted")]
        Deleted = 2,
    }
}

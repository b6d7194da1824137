/*
 * Enabled-state filter with Description keys; All is zero, the default for an unset value.
 */
using System.ComponentModel;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public enum OnlineNutritionistEnabledStatus
    {
        [Description("Admin.Enabled.Status.All")]
        All = 0,
        [Description("Admin.Enabled.Status.Enabled")]
        Enabled = 1,
        [Description("Admin.Enabled.Status.Disabled")]
        Disabled = 2,
    }
}

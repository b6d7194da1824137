using System.ComponentModel;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Filter of specialists by whether they are active
    /// </summary>
    public enum OnlineNutritionistActiveStatus
    {
        [Description("Admin.Active.Status.All")]
        All = 0,
        [Description("Admin.Active.Status.Active")]
        Active = 1,
        [Description("Admin.Active.Status.Inactive")]
        Inactive = 2
    }
}

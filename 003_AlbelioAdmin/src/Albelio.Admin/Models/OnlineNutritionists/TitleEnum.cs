/*
 * Three titles numbered from 1, so no member matches 0, an unset field's value.
 */
using System.ComponentModel;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public enum TitleEnum
    {
        [Description("OnlineNutritionist.Title.Mr")]
        Mr = 1,
        [Description("OnlineNutritionist.Title.Ms")]
        Ms = 2,

        [Description("OnlineNutritionist.Title.Mrs")]
        Mrs = 3
    }
}

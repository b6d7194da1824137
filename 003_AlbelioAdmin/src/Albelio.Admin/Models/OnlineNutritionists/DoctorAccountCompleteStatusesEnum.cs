/*
 * Completion filter for doctor accounts; All, zero, is the unset default.
 */
namespace Albelio.Admin.Models.OnlineNutritionists
{
    public enum DoctorAccountCompleteStatuses
    {
        All = 0,
        Completed = 1,
        Incompleted = 2
    }
}

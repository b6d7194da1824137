/*
 * Sync provider whose three sync methods are empty, so syncing does nothing when Telemedica is
 * selected or used as the fallback.
 */
namespace Albelio.Services.DoctorAvailabilities
{
    public class TelemedicaOnlineNutritionistsSyncProvider : IOnlineNutritionistsSyncProvider
    {
        public void SyncLocations()
        {
        }

        public void SyncOnlineNutritionists()
        {
        }

        public void SyncSpecialities()
        {
        }
    }
}

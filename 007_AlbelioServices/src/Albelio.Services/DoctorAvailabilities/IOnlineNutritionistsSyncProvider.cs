namespace Albelio.Services.DoctorAvailabilities
{
    /// <summary>
    /// This interface describes all the functionalities a SyncProvider have.
    /// </summary>
    public interface IOnlineNutritionistsSyncProvider
    {
        /// <summary>
        /// Syncs the locations.
        /// </summary>
        void SyncLocations();
        
        /// <summary>
        /// SyncOnlineNutritionists is documented as doing all sync, specialties included.
        /// </summary>
        void SyncSpecialities();

        /// <summary>
        /// Does all sync(specialties and stores)
        /// </summary>		
        void SyncOnlineNutritionists();
    }
}

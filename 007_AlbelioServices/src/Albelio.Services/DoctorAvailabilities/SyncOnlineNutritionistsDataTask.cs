/*
 * Syncs specialist data from whichever availabilities system the store settings select. The
 * provider is chosen once, when the task is constructed. Execute then runs the location,
 * speciality and specialist syncs in that order, each through Executor.
 */
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Tasks;
using Albelio.Core.Domain;

namespace Albelio.Services.DoctorAvailabilities
{
    public class SyncOnlineNutritionistsDataTask : ITask
    {
        private readonly StoreInformationSettings _storeInformationSettings;
        private readonly IOnlineNutritionistsSyncProvider _onlineNutritionistsSyncProvider;
        private readonly ILocalizationService _localizationService;

        public SyncOnlineNutritionistsDataTask()
        {
            _storeInformationSettings = EngineContext.Current.Resolve<StoreInformationSettings>();
            // The settings value is read only here, so a changed system takes effect only in a
            // newly constructed task.
            _onlineNutritionistsSyncProvider = OnlineNutritionistsSyncProviderFactory.GetOnlineNutritionistsSyncProvider(_storeInformationSettings.SpecialistAvailabilitiesSystem);
            _localizationService = EngineContext.Current.Resolve<ILocalizationService>();

        }
        public void Execute()
        {
            try
            {
                // Locations and specialities are synced before specialists. If a step throws out
                // of Executor, the later steps are skipped.
                Executor.Execute(_onlineNutritionistsSyncProvider.SyncLocations);
                Executor.Execute(_onlineNutritionistsSyncProvider.SyncSpecialities);
                Executor.Execute(_onlineNutritionistsSyncProvider.SyncOnlineNutritionists);
            }
            catch
            {
                // The caught exception is replaced by a localized admin message, and its own
                // details are not carried along.
                throw new AlbelioException(_localizationService.GetResource("SyncOnlineNutritionistsDataTask.Failed.Admin.Message"));
            }
        }
    }
}

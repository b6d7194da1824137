/*
 * Chooses the specialist-data sync provider for an availabilities system in the same way as the
 * availabilities factory. Each mapped value builds a new provider through its delegate. Values
 * without an entry fall back to a new Telemedica sync provider instead of throwing.
 */
using Albelio.Core;
using Albelio.Core.Domain.AvailabilitiesSystem;
using System;
using System.Collections.Generic;

namespace Albelio.Services.DoctorAvailabilities
{
    public class OnlineNutritionistsSyncProviderFactory
    {

        /// <summary>
        /// Public and mutable, so changing an entry changes what every later lookup builds.
        /// </summary>
        public static Dictionary<SpecialistAvailabilitiesSystem, Func<IOnlineNutritionistsSyncProvider>> objects = new Dictionary<SpecialistAvailabilitiesSystem, Func<IOnlineNutritionistsSyncProvider>>()
        {
            [SpecialistAvailabilitiesSystem.Telemedica] = () => { return new TelemedicaOnlineNutritionistsSyncProvider(); },
            [SpecialistAvailabilitiesSystem.Drasatra] = () => { return new DrasatraOnlineNutritionistsSyncProvider(); }
        };

        public static IOnlineNutritionistsSyncProvider GetOnlineNutritionistsSyncProvider(SpecialistAvailabilitiesSystem availabilitiesSystem)
        {
            if (!objects.TryGetValue(availabilitiesSystem, out Func<IOnlineNutritionistsSyncProvider> provider))
            {
                return new TelemedicaOnlineNutritionistsSyncProvider();
            }

            return provider();
        }
    }
}

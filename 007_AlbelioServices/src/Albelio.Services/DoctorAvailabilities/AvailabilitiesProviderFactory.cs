/*
 * Maps each availabilities system value to a delegate that builds a provider, so every lookup
 * returns a new instance. Any value without an entry falls back to a new Telemedica provider
 * instead of throwing.
 */
using Albelio.Core;
using Albelio.Core.Domain.AvailabilitiesSystem;
using System;
using System.Collections.Generic;

namespace Albelio.Services.DoctorAvailabilities
{
	public class AvailabilitiesProviderFactory
	{
		/// <summary>
		/// Public and mutable, so entries added or replaced elsewhere change what every later
		/// lookup builds.
		/// </summary>
		public static Dictionary<SpecialistAvailabilitiesSystem, Func<IAvailabilitiesProvider>> objects = new Dictionary<SpecialistAvailabilitiesSystem, Func<IAvailabilitiesProvider>>()
		{
			[SpecialistAvailabilitiesSystem.Telemedica] = () => { return new TelemedicaAvailabilitiesProvider(); },
			[SpecialistAvailabilitiesSystem.Drasatra] = () => { return new DrasatraAvailabilitiesProvider(); }
		};

		public static IAvailabilitiesProvider GetAvailabilitiesProvider(SpecialistAvailabilitiesSystem availabilitiesSystem)
		{
			if (!objects.TryGetValue(availabilitiesSystem, out Func<IAvailabilitiesProvider> provider))
			{
				return new TelemedicaAvailabilitiesProvider();
			}

			return provider();
		}
	}
}

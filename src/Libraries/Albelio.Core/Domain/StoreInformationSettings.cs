/*
 * Settings object holding the specialist availabilities system and the payment method chosen for
 * the store.
 */
using Albelio.Core.Configuration;
using Albelio.Core.Domain.AvailabilitiesSystem;

namespace Albelio.Core.Domain
{
    /// <summary>
    /// Store information settings
    /// </summary>
    public partial class StoreInformationSettings : ISettings
    {
        public SpecialistAvailabilitiesSystem SpecialistAvailabilitiesSystem { get; set; }

        public Payment.PaymentMethod PaymentMethod { get; set; }
    }
}

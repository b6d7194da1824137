/*
 * One bookable start hour with its optional local location. The Drasatra provider fills only
 * StartHour, LocationId and LocationName.
 */
using System;

namespace Albelio.Services.DoctorAvailabilities
{
    public class AvailableHourInterval
    {
        public int Id { get; set; }
        public TimeSpan StartHour { get; set; }
        public int? LocationId { get; set; }
        public string LocationName { get; set; }
        public int? LocationExternalId { get; set; }
    }
}

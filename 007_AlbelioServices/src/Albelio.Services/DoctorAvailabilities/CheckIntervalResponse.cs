/*
 * Result of a booking attempt. On failure MessageError carries an AppointmentError code and
 * Message a localized text; on success it carries interval ids and the external consultation id.
 */
using System.Collections.Generic;

namespace Albelio.Services.DoctorAvailabilities
{
    public class CheckIntervalResponse
    {
        public bool Success { get; set; }
        public List<int> FoundIntervalsIds { get; set; }
        public int MessageError { get; set; }
        public string Message { get; set; }
        public int? ConsultationExternalId { get; set; }
    }
}

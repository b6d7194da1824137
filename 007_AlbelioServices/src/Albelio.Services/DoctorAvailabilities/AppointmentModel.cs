/*
 * Plain data carrier for an appointment sent to an outside availabilities system: the patient's
 * identity and contact data, then location, activity and resource ids, and the date and time.
 */
namespace Albelio.Services.DoctorAvailabilities
{
    /// <summary>
    /// An appointment as the outside availabilities system (Drasatra) takes it
    /// </summary>
    public partial class AppointmentModel
    {
        public string cnp { get; set; }

        public string firstName { get; set; }

        public string lastName { get; set; }

        /// <summary>
        /// Birthday, time and date are plain strings, so their format is set by the code that fills
        /// them.
        /// </summary>
        public string birthday { get; set; }

        public int gender { get; set; }

        public string phone { get; set; }

        public string email { get; set; }

        public int locationId { get; set; }

        public int activityId { get; set; }

        public int resourceId { get; set; }

        public string time { get; set; }

        public string date { get; set; }
    }
}

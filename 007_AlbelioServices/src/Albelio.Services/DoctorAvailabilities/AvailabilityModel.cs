/*
 * Holds one free window from the remote free-slots response. The Drasatra provider compares
 * Duration with the service length and parses Start and End as dates.
 */
namespace Albelio.Services.DoctorAvailabilities
{
    public class AvailabilityModel
    {
        public string Date { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public int Duration { get; set; }
        public int WDay { get; set; }
    }
}

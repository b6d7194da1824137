/*
 * Carries the outcome of a consultation change as a flag and message.
 */
namespace Albelio.Services.Consultations
{
    public class ChangeConsultationResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}

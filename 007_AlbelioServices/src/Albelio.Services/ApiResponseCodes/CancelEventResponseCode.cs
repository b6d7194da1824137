/*
 * Numeric codes an API returns for the outcome of cancelling an event.
 */
namespace Albelio.Services.ApiResponseCodes
{
    public enum CancelEventResponseCode
    {
        EVENT_CANCELLED_SUCCESSFULLY = 2,
        EVENT_NOT_FOUND = 239
    }
}

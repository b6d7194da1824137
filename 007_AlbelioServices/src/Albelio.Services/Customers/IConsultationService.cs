using Albelio.Core.Domain.Doctor;
using Albelio.Services.Consultations;

namespace Albelio.Services.Customers
{
    public partial interface IConsultationService
    {
        /// <summary>
        /// Cancel a Consultation by Admin. This function exist to separate validation from the Cancellation itself
        /// and differ from the cancellation made by a customer.
        /// </summary>
        /// <param name="consultation">The Consultation to be cancelled.</param>
        /// <param name="consultationStatus">The new status of the Consultation that will be Cancelled.</param>
        /// <param name="cancelReason">Reason for cancellation</param>
        /// <param name="cancelReasonResource">Localization resource key</param>
        /// <returns>ChangeConsultationResponse</returns>
        ChangeConsultationResponse CancelConsultationByAdmin(Consultation consultation, ConsultationStatus consultationStatus, string cancelReason, bool showSuccessNotification = true, string cancelReasonResource = null);

    }
}

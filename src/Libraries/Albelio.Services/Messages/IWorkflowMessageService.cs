using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Services.Messages
{
    /// <summary>
    /// Workflow message service interface: the e-mails the program sends, queued from message templates
    /// </summary>
    public partial interface IWorkflowMessageService
    {
        /// <summary>
        /// Tells a patient that their review of a specialist was approved
        /// </summary>
        /// <returns>Queued email identifier (0 when the template is missing or inactive)</returns>
        int SendCustomerApprovedReviewEmail(Customer customer, int languageId);

        /// <summary>
        /// Tells a specialist that a review of them was approved
        /// </summary>
        int SendOnlineNutritionistApprovedReviewEmail(OnlineNutritionist onlineNutritionist, int languageId);
    }
}

/*
 * Declares operations that refresh notification state and counters for customers and specialists;
 * the consultation confirmation senders in IMessageInboxService take an instance of it as a
 * parameter.
 */
using Albelio.Core.Domain.Messages;

namespace Albelio.Services.Messages
{
    public partial interface INotificationsHubService
    {
        void UpdateCustomerNotificationsByType(string customerGUID, int customerId, int? notificationTypeId);

        void UpdateAllCustomerNotifications(int? notificationTypeId);

        void UpdateSpecialistUnreadPatientMessages(int customerId);
       
        void UpdateSpecialistMessagesCounter(string specialistCustomerGUID, int specialistCustomerId);
    }
}

// Stand-in for the SignalR hub that pushes notification counters to the browsers (SignalR is not served): each
// update the program sends is kept (Updates) and written to the log (App_Data/Data/Log.json), so a run can see it.
using System.Collections.Generic;
using Albelio.Core.Domain.Logging;
using Albelio.Services.Logging;
using Albelio.Services.Messages;

namespace Albelio.Stubs.Messages
{
    public class NotificationsHubService : INotificationsHubService
    {
        private readonly ILogger _logger;

        public NotificationsHubService(ILogger logger)
        {
            _logger = logger;
        }

        public static List<string> Updates { get; } = new List<string>();

        private void Send(string update)
        {
            lock (Updates)
                Updates.Add(update);
            _logger.InsertLog(LogLevel.Information, "NotificationsHub." + update);
        }

        public void UpdateCustomerNotificationsByType(string customerGUID, int customerId, int? notificationTypeId) =>
            Send($"UpdateCustomerNotificationsByType({customerGUID}, {customerId}, {notificationTypeId})");

        public void UpdateAllCustomerNotifications(int? notificationTypeId) =>
            Send($"UpdateAllCustomerNotifications({notificationTypeId})");

        public void UpdateSpecialistUnreadPatientMessages(int customerId) =>
            Send($"UpdateSpecialistUnreadPatientMessages({customerId})");

        public void UpdateSpecialistMessagesCounter(string specialistCustomerGUID, int specialistCustomerId) =>
            Send($"UpdateSpecialistMessagesCounter({specialistCustomerGUID}, {specialistCustomerId})");
    }
}

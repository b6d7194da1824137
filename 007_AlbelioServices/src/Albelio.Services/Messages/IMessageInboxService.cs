using System.Collections.Generic;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Messages
{
    public partial interface IMessageInboxService
    {
        List<MessageInbox> GetMessagesByFromUserId(int fromUserId, bool deleted, bool? docMessages = null, MessageInboxCategoryTypeTypes? messageType = null);

        List<MessageInbox> GetMessagesByToUserId(int toUserId, bool deleted, bool? docMessages = null, int? categoryId = null, MessageInboxCategoryTypeTypes? messageType = null);

        List<MessageInbox> GetMessagesFromPatients(int toUserId, int categoryId);

        List<MessageInbox> GetMessagesByFromOrToUserId(int customerId);

        List<MessageInbox> GetPreviousMessagesByParentMessageId(MessageInbox message);
        List<MessageInbox> GetNewMedicalDocumentForAllCustomersMessages(System.DateTime customerCreatedOn,
            MessageInboxCategoryTypeTypes? messageType = null);

        List<MessageInbox> GetNewMedicalDocumentForAllNutritionistsMessages(System.DateTime doctorCreatedOn);

        /// <summary>
        /// Gets a shared patient by message inbox id
        /// </summary>
        SharedPatient GetSharedPatientByMessageInboxId(int messageInboxId);

        IList<MessageInbox> SearchMessages(int fromCustomerId = 0, int toCustomerId = 0,
            string keyWord = null, IList<int> messageStateIds = null,
            IList<int> messageInboxCategoryIds = null, IList<int> messageInboxCategoryTypeIds = null, bool? docMessages = null, MessageInboxCategoryTypeTypes? messageType = null);

        void InsertMessage(MessageInbox message);

        MessageInbox GetMessageById(int messageId);

        void UpdateMessage(MessageInbox message);

        void DeleteMessagesByIds(int[] messageIds, int customerId);

        void RestoreMessagesByIds(int[] messageIds, int customerId);

        void MarkReadUnreadMessagesByIds(List<MessageInbox> messages, bool read);

        void MarkDeletedRestoredMessagesByIds(List<MessageInbox> messages, bool deleted, int customerId);

        List<MessageInbox> GetUnreadMessages(int toUserId, System.DateTime? fromDate = null, List<MessageInboxCategoryTypes> includedNotificationCategories = null, List<MessageInboxCategoryTypes> excludedNotificationCategories = null);

        void SendConsultationConfirmationNotificationToMainPatient(Consultation consultation);

        void SendConsultationConfirmationNotificationToParticipants(Consultation consultation);

        void SendConsultationConfirmationNotificationToSpecialist(Consultation consultation, OnlineNutritionist onlineNutritionist, INotificationsHubService notificationsHubService);

        void SendConsultationConfirmationNotificationToSecondarySpecialists(Consultation consultation, INotificationsHubService notificationsHubService);

        #region MessageInboxCategory

        /// <summary>
        /// Inserts a message inbox category
        /// </summary>
        /// <param name="messageInboxCategory">Message inbox category</param>
        void InsertMessageInboxCategory(MessageInboxCategory messageInboxCategory);

        /// <summary>
        /// Updates a message inbox category
        /// </summary>
        /// <param name="messageInboxCategory">Message inbox category</param>
        void UpdateMessageInboxCategory(MessageInboxCategory messageInboxCategory);

        void DeleteMessageInboxCategory(MessageInboxCategory messageInboxCategory);

        /// <summary>
        /// Gets a message inbox category by Id
        /// </summary>
        /// <param name="id">Idg</param>
        MessageInboxCategory GetMessageInboxCategoryById(int id);

        /// <summary>
        /// Gets a message inbox category by Sysname
        /// </summary>
        /// <param name="systemName">Systemname</param>
        MessageInboxCategory GetMessageInboxCategoryBySysName(string systemName);

        /// <summary>
        /// Gets message inbox categories 
        /// </summary>
        IList<MessageInboxCategory> GetMessageInboxCategories(bool includeDoctor = false,
            MessageInboxCategoryTypeTypes? messageType = null);

        #endregion

        #region MessageInboxCategoryType

        /// <summary>
        /// Inserts a message inbox category type
        /// </summary>
        /// <param name="messageInboxCategoryType">Message inbox category type</param>
        void InsertMessageInboxCategoryType(MessageInboxCategoryType messageInboxCategoryType);

        /// <summary>
        /// Updates a message inbox category type
        /// </summary>
        /// <param name="messageInboxCategoryType">Message inbox category type</param>
        void UpdateMessageInboxCategoryType(MessageInboxCategoryType messageInboxCategoryType);

        void DeleteMessageInboxCategoryType(MessageInboxCategoryType messageInboxCategoryType);

        /// <summary>
        /// Gets a message inbox category type by Id
        /// </summary>
        /// <param name="id">Id</param>
        MessageInboxCategoryType GetMessageInboxCategoryTypeById(int id);

        /// <summary>
        /// Gets a message inbox category type by Sysname
        /// </summary>
        /// <param name="systemName">Systemname</param>
        MessageInboxCategoryType GetMessageInboxCategoryTypeBySysName(string systemName);

        /// <summary>
        /// Gets message inbox category types
        /// </summary>
        IList<MessageInboxCategoryType> GetMessageInboxCategoryTypes();

        #endregion

    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Services.Common;
using Albelio.Services.Doctors;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.MedicalAssistants;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Customers;

namespace Albelio.Services.Messages
{
    /// <summary>
    /// Message inbox service
    /// </summary>
    public class MessageInboxService : IMessageInboxService
    {
        #region Fields
        private readonly IRepository<MessageInbox> _MessageInboxRepository;
        private readonly IRepository<MessageInboxCategory> _messageInboxCategoryRepository;
        private readonly IRepository<MessageInboxCategoryType> _messageInboxCategoryTypeRepository;
        private readonly IRepository<OnlineNutritionist> _OnlineNutritionistRepository;
        private readonly IRepository<Core.Domain.OnlineNutritionists.SharedPatient> _sharedPatientRepository;
		private readonly IWorkContext _workContext;
        private readonly ILocalizationService _localizationService;
        private readonly IDoctorService _doctorService;
        private readonly IStoreContext _storeContext;
        private readonly Questionnaire.IQuestionnaireService _questionnaireService;
        private readonly IMedicalAssistantService _medicalAssistantService;
        private readonly IOnlineNutritionistService _onlineNutritionistService;
        private readonly ICustomerService _customerService;
        private readonly LocalizationSettings _localizationSettings;
        #endregion

        #region Ctor

        public MessageInboxService(IRepository<MessageInbox> MessageInboxRepository,
            IRepository<MessageInboxCategory> messageInboxCategoryRepository,
            IRepository<MessageInboxCategoryType> messageInboxCategoryTypeRepository,
            IRepository<OnlineNutritionist> OnlineNutritionistRepository,
            IRepository<SharedPatient> sharedPatientRepository,
			IWorkContext workContext,
            ILocalizationService localizationService,
            IDoctorService doctorService,
            IStoreContext storeContext,
            Questionnaire.IQuestionnaireService questionnaireService,
            IMedicalAssistantService medicalAssistantService,
            IOnlineNutritionistService onlineNutritionistService,
            ICustomerService customerService,
            LocalizationSettings localizationSettings)
        {
            _MessageInboxRepository = MessageInboxRepository;
            _messageInboxCategoryRepository = messageInboxCategoryRepository;
            _messageInboxCategoryTypeRepository = messageInboxCategoryTypeRepository;
            _OnlineNutritionistRepository = OnlineNutritionistRepository;
			_workContext = workContext;
            _localizationService = localizationService;
            _doctorService = doctorService;
            _storeContext = storeContext;
            _questionnaireService = questionnaireService;
            _medicalAssistantService = medicalAssistantService;
            _onlineNutritionistService = onlineNutritionistService;
            _localizationSettings = localizationSettings;
            _customerService = customerService;
            _sharedPatientRepository = sharedPatientRepository;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets all messages filtered by sender's identifier
        /// </summary>
        /// <param name="fromUserId">The Customer Id of the sender</param>
        /// <param name="deleted">A value indicating whether to load messages marked as deleted</param>
        /// <param name="docMessages">A value indicating whether only nutritionist messages should be loaded (if false = only documents; if null = both messages and documents)</param>
        /// <param name="messageType">Message Inbox Category Type (null = All)</param>
        /// <returns>List of Message Inbox</returns>
        public List<MessageInbox> GetMessagesByFromUserId(int fromUserId, bool deleted,
            bool? docMessages = null, MessageInboxCategoryTypeTypes? messageType = null)
        {
            // An id of 0 means no user, so nothing is queried.
            if (fromUserId == 0)
                return new List<MessageInbox>();

            //Checks if the sender is the enduser (he's not represented) or if he is represented he can only see the messages sent by the enduser after he's approved.
            var representedCustomers = _customerService.GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(fromUserId);
            // A message counts as sent by this user if the user sent it, or if a customer the user
            // currently represents sent it. The representation case only counts when the message
            // was created inside that representation's window, and a null UntilDateUtc leaves the
            // window open-ended. Document uploads and replies to the admin are kept out of the
            // sender's list.
            var query = _MessageInboxRepository.Table.Where(m => (m.FromUserId == fromUserId ||
                    (m.FromUserId.HasValue && representedCustomers.Any(y => y.RepresentedCustomerId == m.FromUserId.Value
                    && y.StartingFromDateUtc <= m.CreatedOnUtc
                    && (!y.UntilDateUtc.HasValue || m.CreatedOnUtc <= y.UntilDateUtc.Value)))) &&
                    m.DeletedBySender == deleted &&
                    m.MessageInboxCategory.SystemName != MessageInboxCategoryTypes.DocumentUploadToPatientList.ToString() &&
                    m.MessageInboxCategory.SystemName != MessageInboxCategoryTypes.DocumentUploadToNutritionistList.ToString() &&
                    m.MessageInboxCategory.SystemName != MessageInboxCategoryTypes.DocumentUploadToAdmin.ToString() &&
                    m.MessageInboxCategory.SystemName != MessageInboxCategoryTypes.ReplyToAdmin.ToString());

            // When messageType is null, this lookup finds no category type, and the filter below
            // is skipped.
            var messageInboxCategoryTypeId = GetMessageInboxCategoryTypeBySysName(messageType.ToString())?.Id;
            if (messageType != null)
            {
                // The match is on the type's stored id, found by the enum member's system name,
                // not by the enum's numeric value.
                query = query.Where(x => x.MessageInboxCategoryTypeId == messageInboxCategoryTypeId);
            }

            var messageInboxCategoryId = GetMessageInboxCategoryBySysName(MessageInboxCategoryTypes.CustomerNotification.ToString())?.Id;

            if (docMessages != null)
            {
                // When true, this keeps messages whose sender has an OnlineNutritionist record,
                // plus any CustomerNotification message. When false, it keeps nutritionist-sent
                // messages that are not CustomerNotification. When null, neither filter is
                // applied.
                query = docMessages.Value
                    ? query.Where(m => _OnlineNutritionistRepository.Table
                                           .FirstOrDefault(x => x.CustomerId == m.FromUserId) != null ||
                                       m.MessageInboxCategoryId == messageInboxCategoryId)
                    : query.Where(m => _OnlineNutritionistRepository.Table
                                           .FirstOrDefault(x => x.CustomerId == m.FromUserId) != null &&
                                       m.MessageInboxCategoryId != messageInboxCategoryId);
            }

            return query.OrderByDescending(m => m.CreatedOnUtc).ToList();
        }

        /// <summary>
        /// Gets all message Inbox filtered by sender and receiver's identifier
        /// </summary>
        /// <param name="customerId">The Customer Id of the sender or receiver</param>
        /// <returns>Message Inbox</returns>
        public List<MessageInbox> GetMessagesByFromOrToUserId(int customerId)
        {
            if (customerId == 0)
                return new List<MessageInbox>();

            var query = _MessageInboxRepository.Table.Where(m => m.FromUserId == customerId || m.ToUserId == customerId);
            // This is neither filtered by deleted flags nor ordered, so messages deleted by either
            // side are included.
            return query.ToList();
        }

        /// <summary>
        /// Gets all messages filtered by receiver's identifier
        /// </summary>
        /// <param name="toUserId">The Customer Id of the receiver</param>
        /// <param name="deleted">A value indicating whether to load messages marked as deleted</param>
        /// <param name="docMessages">A value indicating whether only nutritionist messages should be loaded (if false = only documents; if null = both messages and documents)</param>
        /// <param name="categoryId">Message Inbox Category Id (specifically used for docotrs)</param>
        /// <param name="messageType">Message Inbox Category Type (null = All)</param>
        /// <returns>Message Inbox</returns>
        public List<MessageInbox> GetMessagesByToUserId(int toUserId, bool deleted,
            bool? docMessages = null, int? categoryId = null, MessageInboxCategoryTypeTypes? messageType = null)
        {
            if (toUserId == 0)
                return new List<MessageInbox>();

            //Checks if the receiver is the enduser (he's not represented) or if he is represented he can only receive the messages received for the enduser after he's approved.
            var representedCustomers = _customerService.GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(toUserId);
            // This uses the same representation window as the sender query, but for the receiver.
            // Unlike the sender list, no categories are excluded here.
            var query = _MessageInboxRepository.Table.Where(m => (m.ToUserId == toUserId ||
                    (m.ToUserId.HasValue && representedCustomers.Any(y => y.RepresentedCustomerId == m.ToUserId.Value
                    && y.StartingFromDateUtc <= m.CreatedOnUtc
                    && (!y.UntilDateUtc.HasValue || m.CreatedOnUtc <= y.UntilDateUtc.Value)))) &&
                    m.DeletedByReceiver == deleted);

            var messageInboxCategoryTypeId = GetMessageInboxCategoryTypeBySysName(messageType.ToString())?.Id;
            if (messageType != null)
            {
                query = query.Where(x => x.MessageInboxCategoryTypeId == messageInboxCategoryTypeId);
            }

            var messageInboxCategoryId = GetMessageInboxCategoryBySysName(MessageInboxCategoryTypes.CustomerNotification.ToString())?.Id;

            if (docMessages != null)
            {
                query = docMessages.Value
                    ? query.Where(m => _OnlineNutritionistRepository.Table.FirstOrDefault(x => x.CustomerId == m.FromUserId) != null ||
                                       m.MessageInboxCategoryId == messageInboxCategoryId)
                    : query.Where(m => _OnlineNutritionistRepository.Table.FirstOrDefault(x => x.CustomerId == m.FromUserId) != null &&
                                       m.MessageInboxCategoryId != messageInboxCategoryId);
            }

            // Get Messages of a specific Category (it should be covering only doctors, manegerial staff has full list)
            // Or else if call is from the customer account messages, ignore any category given
            if (categoryId != null)
            {
                // The category filter is combined with the earlier filters by AND.
                query = query.Where(x => x.MessageInboxCategoryId == categoryId);
            }

            return query.OrderByDescending(m => m.CreatedOnUtc).ToList();
        }

        /// <summary>
        /// Gets all Sent Messages by Patients Filtered by the receiver Id and Category Id
        /// </summary>
        /// <param name="toUserId">The Customer Id of the receiver</param>
        /// <param name="categoryId">Bin Category Id to filter by</param>
        /// <returns>Message Inbox</returns>
        public List<MessageInbox> GetMessagesFromPatients(int toUserId, int categoryId)
        {
            // ShowInWaitingRoom must be set to true; null counts as not shown. Messages without a
            // sender are left out.
            var query = _MessageInboxRepository.Table.Where(x => x.ToUserId == toUserId && x.FromUserId != null &&
                                                                 x.MessageInboxCategoryId == categoryId && x.DeletedByReceiver == false &&
                                                                 x.ShowInWaitingRoom != null && x.ShowInWaitingRoom.Value);

            return query.OrderByDescending(m => m.CreatedOnUtc).ToList();
        }

        /// <summary>
        /// Gets the full list of Messages that came before the passed message
        /// </summary>
        /// <param name="message">The Message object ton get the parent for it</param>
        /// <returns>List of Previous Messages</returns>
        public List<MessageInbox> GetPreviousMessagesByParentMessageId(MessageInbox message)
        {
            // A PreviousMessageId of 0 marks the first message of a thread, so the walk back stops
            // there.
            if (message == null || message.PreviousMessageId == 0)
            {
                return new List<MessageInbox>();
            }

            // Deleted flags are checked from the current customer's side. If they sent the
            // message, their sender-side deletes hide ancestors; otherwise receiver-side deletes
            // do. The side is worked out again for each ancestor as the recursion passes it in.
            var sender = message.FromUserId == _workContext.CurrentCustomer.Id;
            // Id is the key, so this finds at most one parent. A parent deleted from the viewer's
            // side ends the chain there, and older messages behind it are not returned.
            var current = _MessageInboxRepository.Table
                .Where(m => m.Id == message.PreviousMessageId &&
                            (sender ? !m.DeletedBySender : !m.DeletedByReceiver)).ToList();
            var tempList = new List<MessageInbox>();

            if (current.Count > 0)
            {
                foreach (var item in current)
                {
                    tempList.Add(item);
                    // Each parent is added before its own ancestors, so the list runs from the
                    // nearest parent back to the thread start. A chain that loops back on itself
                    // would recurse without end.
                    tempList.AddRange(GetPreviousMessagesByParentMessageId(item));
                }
            }

            return tempList;
        }

        /// <summary>
        /// Gets all Doctor CHB Documents Created After a certain date avaialble for Customers
        /// (MessageInboxCategoryTypes.DocumentUploadToPatientList)
        /// </summary>
        /// <param name="customerCreatedOn">Date to start counting from</param>
        /// <param name="messageType">Message Inbox Category Type (null = All)</param>
        /// <returns>List of Message Inbox</returns>
        public List<MessageInbox> GetNewMedicalDocumentForAllCustomersMessages(DateTime customerCreatedOn, MessageInboxCategoryTypeTypes? messageType = null)
        {
            // Only messages with no receiver are kept, meaning the ones posted to all patients.
            // That receiver check and the type filter run in memory after the database query is
            // loaded. The date bound is strict, so a message created at exactly customerCreatedOn
            // is left out.
            var query = _MessageInboxRepository.Table
                .Where(x => !x.DeletedByReceiver && !x.DeletedBySender &&
                            x.MessageInboxCategory.SystemName == MessageInboxCategoryTypes.DocumentUploadToPatientList.ToString() &&
                            x.MessageInboxCategory.PatientsOnly &&
                            x.CreatedOnUtc > customerCreatedOn)
                .ToList()
                .Where(x => !x.ToUserId.HasValue);

            if (messageType != null)
            {
                // Unlike the other message queries, this compares the stored type id with the
                // enum's numeric value directly. It runs in memory on the already loaded rows.
                query = query.Where(x => x.MessageInboxCategoryTypeId == (int) messageType);
            }

            return query.ToList();
        }

        /// <summary>
        /// Gets all Doctor CHB Documents Created After a certain date avaialble for Nutritionists
        /// (MessageInboxCategoryTypes.DocumentUploadToNutritionistList)
        /// </summary>
        /// <param name="doctorCreatedOn">Date to start counting from</param>
        /// <returns>List of Message Inbox</returns>
        public List<MessageInbox> GetNewMedicalDocumentForAllNutritionistsMessages(DateTime doctorCreatedOn)
        {
            // The nutritionist list follows the same rule: not deleted on either side, created
            // strictly after the date, and no receiver. It is ordered newest first.
            return
                _MessageInboxRepository.Table.Where(x => !x.DeletedByReceiver && !x.DeletedBySender &&
                                                         x.MessageInboxCategory.SystemName == MessageInboxCategoryTypes.DocumentUploadToNutritionistList.ToString() &&
                                                         x.MessageInboxCategory.DoctorsOnly &&
                                                         x.CreatedOnUtc > doctorCreatedOn).OrderByDescending(x => x.CreatedOnUtc)
                    .ToList().Where(x => !x.ToUserId.HasValue).ToList();
        }

        /// <summary>
        /// Gets all Unread Messages of a certain user filtered on a earliest possible date and/or category
        /// </summary>
        /// <param name="toUserId">The Customer Id of the receiver</param>
        /// <param name="fromDate">The earliest date to start the messages from</param>
        /// <param name="includedNotificationCategories">Categories to show in the notification</param>
        /// <param name="excludedNotificationCategories">Categories to leave out of the notification</param>
        /// <returns>The list of unread messags matching the conditions</returns>
        public List<MessageInbox> GetUnreadMessages(int toUserId, DateTime? fromDate = null, List<MessageInboxCategoryTypes> includedNotificationCategories = null, List<MessageInboxCategoryTypes> excludedNotificationCategories = null)
        {
            //Checks if the receiver is the enduser (he's not represented) or if he is represented he can only receive the messages received for the enduser after he's approved.
            var representedCustomers = _customerService.GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(toUserId);
            // Unread means not read and not deleted by the receiver. Messages to represented
            // customers count only within the representation window.
            var query = _MessageInboxRepository.Table.Where(x => (x.ToUserId == toUserId ||
                    (x.ToUserId.HasValue && representedCustomers.Any(y => y.RepresentedCustomerId == x.ToUserId.Value
                    && y.StartingFromDateUtc <= x.CreatedOnUtc
                    && (!y.UntilDateUtc.HasValue || x.CreatedOnUtc <= y.UntilDateUtc.Value)))) &&
                    !x.DeletedByReceiver && !x.ReadByReceiver);

            if (fromDate != null)
            {
                // The lower date bound is inclusive.
                query = query.Where(x => x.CreatedOnUtc >= fromDate);
            }

            //Filter By Inclusive Include
            if (includedNotificationCategories != null && includedNotificationCategories.Any())
            {
                // The category id is cast to MessageInboxCategoryTypes. This only works while the
                // stored category ids equal the enum's numeric values.
                query = query.Where(x => includedNotificationCategories.Contains((MessageInboxCategoryTypes) x.MessageInboxCategoryId));
            }

            //Filter By Exclusive Include
            if (excludedNotificationCategories != null && excludedNotificationCategories.Any())
            {
                // The excluded list is applied after the included list. A category present in both
                // lists is therefore dropped.
                query = query.Where(x => !excludedNotificationCategories.Contains((MessageInboxCategoryTypes) x.MessageInboxCategoryId));
            }

            return query.OrderByDescending(x => x.CreatedOnUtc).ToList();
        }

        /// <summary>
        /// Gets the SharedPatient object by its MessageInbox reference (if any)
        /// </summary>
        /// <param name="messageInboxId">The Message Inbox Id</param>
        /// <returns>SharedPatient entity</returns>
        public Core.Domain.OnlineNutritionists.SharedPatient GetSharedPatientByMessageInboxId(int messageInboxId)
        {
            // SingleOrDefault throws an InvalidOperationException when more than one shared
            // patient points to the same message.
            return _sharedPatientRepository.Table.SingleOrDefault(p => p.SharedMessageInboxId == messageInboxId);
        }

        /// <summary>
        /// Gets all messages
        /// </summary>
        /// <param name="fromCustomerId">Customer Id</param>
        /// <param name="toCustomerId">Customer Id</param>
        /// <param name="messageStateIds">List of Message states identifiers used by user</param>
        /// <param name="messageInboxCategoryIds">Category has to match one of the Ids in that array</param>
        /// <param name="messageInboxCategoryTypeIds">Category Type has to match one of the Ids in that array</param>
        /// <param name="keyWord">Text to look for in the subject or the sender's name</param>
        /// <param name="docMessages">A value indicating whether only nutritionist messages should be loaded (if false = only documents; if null = both messages and documents)</param>
        /// <param name="messageType">Message Inbox Category Type (null = All)</param>
        /// <returns>Message Inbox</returns>
        public IList<MessageInbox> SearchMessages(int fromCustomerId = 0, int toCustomerId = 0,
            string keyWord = null, IList<int> messageStateIds = null, IList<int> messageInboxCategoryIds = null, IList<int> messageInboxCategoryTypeIds = null,
            bool? docMessages = null, MessageInboxCategoryTypeTypes? messageType = null)
        {

            // The sender filter matches only the exact sender. Represented customers widen only
            // the receiver filter.
            var query = _MessageInboxRepository.Table;

            if (fromCustomerId != 0)
            {
                query = query.Where(x => x.FromUserId == fromCustomerId);
            }

            if (toCustomerId != 0)
            {
                //Checks if the receiver is the enduser (he's not represented) or if he is represented he can only receive the messages received for the enduser after he's approved.
                var representedCustomers = _customerService.GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(toCustomerId);

                query = query.Where(x => x.ToUserId == toCustomerId ||
                        (x.ToUserId.HasValue && representedCustomers.Any(y => y.RepresentedCustomerId == x.ToUserId.Value
                        && y.StartingFromDateUtc <= x.CreatedOnUtc
                        && (!y.UntilDateUtc.HasValue || x.CreatedOnUtc <= y.UntilDateUtc.Value))));
            }

            var messageInboxCategoryTypeId = GetMessageInboxCategoryTypeBySysName(messageType.ToString())?.Id;
            if (messageType != null)
            {
                query = query.Where(x => x.MessageInboxCategoryTypeId == messageInboxCategoryTypeId);
            }

            var messageInboxCategoryId = GetMessageInboxCategoryBySysName(MessageInboxCategoryTypes.CustomerNotification.ToString())?.Id;

            if (docMessages != null)
            {
                query = docMessages.Value
                    ? query.Where(m => _OnlineNutritionistRepository.Table.FirstOrDefault(x => x.CustomerId == m.FromUserId) != null ||
                                       m.MessageInboxCategoryId == messageInboxCategoryId)
                    : query.Where(m => _OnlineNutritionistRepository.Table.FirstOrDefault(x => x.CustomerId == m.FromUserId) != null &&
                                       m.MessageInboxCategoryId != messageInboxCategoryId);
            }

            // Sender names are searched only when a sender exists and the name is not empty.
            // Messages without a sender can match through the subject only.
            if (!string.IsNullOrEmpty(keyWord))
                query = query.Where(p => p.Subject.Contains(keyWord) ||
                                          (p.FromUser != null &&
                                           !string.IsNullOrEmpty(p.FromUser.FirstName) &&
                                           p.FromUser.FirstName.Contains(keyWord)) ||
                                          (p.FromUser != null &&
                                           !string.IsNullOrEmpty(p.FromUser.LastName) &&
                                           p.FromUser.LastName.Contains(keyWord)));

            // State ids work as follows: 1 keeps unread messages, 2 keeps read ones and 3 keeps
            // messages deleted by the receiver. With no states given, only messages the receiver
            // has not deleted are returned. For example, {2} gives read and not deleted, {1} gives
            // unread and not deleted, and {1,2} gives everything not deleted. {3} gives deleted
            // messages only, {2,3} gives read and deleted, and {1,2,3} gives deleted only.
            if (messageStateIds == null || messageStateIds.Count == 0)
                query = query.Where(m => !m.DeletedByReceiver);
            else
            {
                // With 2 alone, read messages are kept. The deleted filter is added here only when
                // 3 is absent, because state 3 sets its own deleted filter further down.
                if (messageStateIds.Count > 0 && messageStateIds.Contains(2) && !messageStateIds.Contains(1))
                {
                    if (!messageStateIds.Contains(3))
                        query = query.Where(m => !m.DeletedByReceiver);
                    query = query.Where(m => m.ReadByReceiver);
                }

                if (messageStateIds.Count > 0 && messageStateIds.Contains(1) && !messageStateIds.Contains(2))
                {
                    if (!messageStateIds.Contains(3))
                        query = query.Where(m => !m.DeletedByReceiver);
                    query = query.Where(m => !m.ReadByReceiver);
                }

                // State 3 wins over the 1+2 combination, so a list holding 3 always ends up
                // restricted to messages deleted by the receiver.
                if (messageStateIds.Count > 0 && messageStateIds.Contains(3))
                    query = query.Where(m => m.DeletedByReceiver);
                else if (messageStateIds.Count > 0 && messageStateIds.Contains(1) && messageStateIds.Contains(2))
                    query = query.Where(m => !m.DeletedByReceiver);
            }

            // Messages with no category, or no category type, are dropped when the matching filter
            // list is given.
            if (messageInboxCategoryIds != null && messageInboxCategoryIds.Count > 0)
                query = query.Where(x => x.MessageInboxCategoryId != null && messageInboxCategoryIds.Contains((int)x.MessageInboxCategoryId));
            if (messageInboxCategoryTypeIds != null && messageInboxCategoryTypeIds.Count > 0)
                query = query.Where(x => x.MessageInboxCategoryTypeId != null && messageInboxCategoryTypeIds.Contains((int)x.MessageInboxCategoryTypeId));

            // No ordering is applied, so the order depends on the store.
            return query.ToList();
        }

        /// <summary>
        /// Inserts a message
        /// </summary>
        /// <param name="messageInbox">Message Inbox</param>
        public void InsertMessage(MessageInbox messageInbox)
        {
            if (messageInbox == null)
                throw new ArgumentNullException(nameof(messageInbox));

            _MessageInboxRepository.Insert(messageInbox);
        }

        /// <summary>
        /// Gets a message Inbox
        /// </summary>
        /// <param name="messageId">Message Inbox Identifier</param>
        /// <returns>Message</returns>
        public MessageInbox GetMessageById(int messageId)
        {
            // An id of 0 returns null without a query.
            if (messageId == 0)
                return null;

            return _MessageInboxRepository.Table.Where(m => m.Id == messageId).FirstOrDefault();
        }

        /// <summary>
        /// Updates the message
        /// </summary>
        /// <param name="messageInbox">Message Inbox</param>
        public void UpdateMessage(MessageInbox messageInbox)
        {
            if (messageInbox == null)
                throw new ArgumentNullException(nameof(messageInbox));

            _MessageInboxRepository.Update(messageInbox);
        }

        /// <summary>
        /// Deletes messages (marks them as deleted)
        /// </summary>
        /// <param name="messageIds">Message Ids to delete</param>
        /// <param name="customerId">Current Customer who deletes the messages</param>
        public void DeleteMessagesByIds(int[] messageIds, int customerId)
        {
            // A null or empty id list throws, while the mark methods below simply return.
            if (messageIds == null || messageIds.Length == 0)
                throw new ArgumentException(nameof(messageIds));

            // The represented customers are fetched once and reused for every id in the loop.
            var representedCustomers = _customerService.GetCurrentRepresentedCustomersByLegalSupervisorId(customerId).Select(x => x.RepresentedCustomerId);

            foreach (var id in messageIds)
            {
                // Ids with no matching message are skipped silently. Each found message is saved
                // separately.
                var model = _MessageInboxRepository.GetById(id);
                if (model != null)
                {
                    // Sender-side deletion applies when the customer, or anyone they currently
                    // represent, sent the message. Here representation is checked as membership
                    // only, without the creation-date window the queries use. Any other message
                    // gets its receiver-side flag set.
                    if (model.FromUserId == customerId || (model.FromUserId.HasValue && representedCustomers.Contains((int) model.FromUserId)))
                        model.DeletedBySender = true;
                    else
                        model.DeletedByReceiver = true;
                    _MessageInboxRepository.Update(model);
                }
            }
        }

        /// <summary>
        /// Restores messages (marks them as not deleted)
        /// </summary>
        /// <param name="messageIds">Message Ids to restore</param>
        /// <param name="customerId">Current Customer who restores the messages</param>
        public void RestoreMessagesByIds(int[] messageIds, int customerId)
        {
            if (messageIds == null || messageIds.Length == 0)
                throw new ArgumentException(nameof(messageIds));

            var representedCustomers = _customerService.GetCurrentRepresentedCustomersByLegalSupervisorId(customerId).Select(x => x.RepresentedCustomerId);

            foreach (var id in messageIds)
            {
                var model = _MessageInboxRepository.GetById(id);
                if (model == null)
                    continue;
                // Restore mirrors delete: the same side chosen there is cleared here.
                if (model.FromUserId == customerId || (model.FromUserId.HasValue && representedCustomers.Contains((int) model.FromUserId)))
                    model.DeletedBySender = false;
                else
                    model.DeletedByReceiver = false;
                _MessageInboxRepository.Update(model);
            }
        }

        /// <summary>
        /// Marks messages as Read/Un-read
        /// </summary>
        /// <param name="messages">Messages to mark</param>
        /// <param name="read">Value indicating if the messages have been read (marked as read)</param>
        public void MarkReadUnreadMessagesByIds(List<MessageInbox> messages, bool read)
        {
            if (messages == null || messages.Count == 0)
                return;

            // The flag is set on the entities passed in, then they are saved as one batch.
            messages.ForEach(m => m.ReadByReceiver = read);
            _MessageInboxRepository.Update(messages);
        }

        /// <summary>
        /// Marks messages as Deleted/Restored
        /// </summary>
        /// <param name="messages">Messages to mark</param>
        /// <param name="deleted">Value indicating if the messages have been deleted (marked as deleted)</param>
        /// <param name="customerId">Current Customer who deletes/restores the messages</param>
        public void MarkDeletedRestoredMessagesByIds(List<MessageInbox> messages, bool deleted, int customerId)
        {
            if (messages == null || messages.Count == 0)
                return;

            var representedCustomers = _customerService.GetCurrentRepresentedCustomersByLegalSupervisorId(customerId).Select(x => x.RepresentedCustomerId);

            foreach (var model in messages)
            {
                // The side is chosen just as in DeleteMessagesByIds, but the entities come from
                // the caller, so no lookup by id is done.
                if (model.FromUserId == customerId || (model.FromUserId.HasValue && representedCustomers.Contains((int) model.FromUserId)))
                    model.DeletedBySender = deleted;
                else
                    model.DeletedByReceiver = deleted;

                _MessageInboxRepository.Update(model);
            }
        }

        /// <summary>
        /// Sends a Notification to the Patient when an appointment request is accepted
        /// </summary>
        /// <param name="consultation">Consultation Object</param>
        public void SendConsultationConfirmationNotificationToMainPatient(Core.Domain.Doctor.Consultation consultation)
        {
            var appointmentGlobalTime = CommonHelper.GetAppointmentDateAndHour(consultation);
            var questionnaireHeaders = _questionnaireService.GetQuestionnaireHeadersByConsultationIdAndType(QuestionnaireTypes.Consultation, consultation.Id);

            // The language comes from the customer's LanguageId attribute for the current store.
            // It falls back to the default admin language when that attribute is not set.
            var languageId = consultation.Customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id) ?? _localizationSettings.DefaultAdminLanguageId;
            var sessionTypeText = consultation.ChosenDoctorConsultationType.GetLocalized(x => x.Title, languageId);
            if (consultation.IsSpecialistsBoard)
            {
                var otherSpecialistsConcatName = _doctorService.GetConsultationOtherSpecialistsNames(consultation, true);
                sessionTypeText = string.Format((sessionTypeText + " (" + _localizationService.GetResource("dashboard.modal.appointment.details.otherspecialists") + ": " + otherSpecialistsConcatName + ")"));
            }

            // The subject date always uses the invariant dd/MM/yyyy format, so the digits do not
            // depend on the server culture.
            var subject = string.Format(_localizationService.GetResource(
                consultation.IsGroupConsultation ? "customer.newgroupconsultation.mainpatient.subject" : "customer.newconsultation.subject",
                languageId),
                consultation.DoctorAppointment.AppointmentDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            var reason = !string.IsNullOrWhiteSpace(consultation.ConsultationReason) ? consultation.ConsultationReason : _localizationService.GetResource("consultation.reason.notprovided", languageId);
            var typeAndLocation = GetConsultationTypeAndLocation(consultation);
            var type = typeAndLocation.Item1;
            var location = typeAndLocation.Item2;
            // The group and single body resources receive their values in a fixed order. The order
            // is {0} first name, {1} date, {2} time, {3} duration with the minutes word, {4} type,
            // {5} location, {6} reason, {7} nutritionist name and {8} session type. The group body
            // also takes {9} patient names and {10} the main customer's full name. Resource
            // strings must use these positions.
            var body = consultation.IsGroupConsultation ? string.Format(_localizationService.GetResource("customer.newgroupconsultation.mainpatient.body", languageId),
                consultation.Customer.FirstName, appointmentGlobalTime?.ToString("dd/MM/yyyy"), appointmentGlobalTime?.ToString("HH:mm"),
                consultation.ChosenDoctorConsultationType.Duration + " " + _localizationService.GetResource("common.minutes", languageId),
                type, !string.IsNullOrEmpty(location) ? location : _localizationService.GetResource("consultation.location.online", languageId),
                reason, consultation.OnlineNutritionist.FullName, sessionTypeText, _doctorService.GetConsultationPatientsNames(consultation, true), consultation.Customer.FullName)
                : string.Format(_localizationService.GetResource("customer.newconsultation.body", languageId),
                consultation.Customer.FirstName, appointmentGlobalTime?.ToString("dd/MM/yyyy"), appointmentGlobalTime?.ToString("HH:mm"),
                consultation.ChosenDoctorConsultationType.Duration + " " + _localizationService.GetResource("common.minutes"),
                type, !string.IsNullOrEmpty(location) ? location : _localizationService.GetResource("consultation.location.online", languageId),
                reason, consultation.OnlineNutritionist.FullName, sessionTypeText);

            // The questionnaire note is appended, with the store URL as {0}, only when at least
            // one questionnaire must be filled in before the consultation.
            if (questionnaireHeaders.Any(hq => hq.RequiredBeforeConsultation))
            {
                body += string.Format(_localizationService.GetResource("customer.newconsultationwithquestionnaireextension.body", languageId),
                        _storeContext.CurrentStore.Url);
            }

            // PreviousMessageId 0 makes this the start of a new thread. If the Booking or
            // Notification system names are missing, the category ids are null.
            var messageInbox = new MessageInbox
            {
                CreatedOnUtc = DateTime.UtcNow,
                ReadByReceiver = false,
                Notification = true,
                DeletedBySender = false,
                DeletedByReceiver = false,
                ToUserId = consultation.CustomerId,
                Subject = subject,
                Body = body,
                MessageInboxCategoryId = GetMessageInboxCategoryBySysName(MessageInboxCategoryTypes.Booking.ToString())?.Id,
                MessageInboxCategoryTypeId = GetMessageInboxCategoryTypeBySysName(MessageInboxCategoryTypeTypes.Notification.ToString())?.Id,
                PreviousMessageId = 0
            };

            InsertMessage(messageInbox);
        }

        /// <summary>
        /// Sends a Notification to all the Patient/_s when an appointment request is accepted
        /// </summary>
        /// <param name="consultation">Consultation Object</param>
        public void SendConsultationConfirmationNotificationToParticipants(Core.Domain.Doctor.Consultation consultation)
        {
            var appointmentGlobalTime = CommonHelper.GetAppointmentDateAndHour(consultation);
            var questionnaireHeaders = _questionnaireService.GetQuestionnaireHeadersByConsultationIdAndType(QuestionnaireTypes.Consultation, consultation.Id);
            // Type and location are worked out once for all participants, not in each
            // participant's own language.
            var typeAndLocation = GetConsultationTypeAndLocation(consultation);
            var type = typeAndLocation.Item1;
            var location = typeAndLocation.Item2;
            // Each participant gets a separate message in their own language. The main patient is
            // notified by SendConsultationConfirmationNotificationToMainPatient, not here.
            foreach (var participant in consultation.ConsultationParticipants)
            {
                var customerLanguageId = participant.Customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id) ?? _localizationSettings.DefaultAdminLanguageId;
                var sessionTypeText = consultation.ChosenDoctorConsultationType.GetLocalized(x => x.Title, customerLanguageId);
                if (consultation.IsSpecialistsBoard)
                {
                    var otherSpecialistsConcatName = _doctorService.GetConsultationOtherSpecialistsNames(consultation, true);
                    sessionTypeText = string.Format((sessionTypeText + " (" + _localizationService.GetResource("dashboard.modal.appointment.details.otherspecialists") + ": " + otherSpecialistsConcatName + ")"));
                }

                var subject = string.Format(_localizationService.GetResource(
                    "customer.newgroupconsultation.participant.subject", customerLanguageId),
                    consultation.DoctorAppointment.AppointmentDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                var reason = !string.IsNullOrWhiteSpace(consultation.ConsultationReason) ? consultation.ConsultationReason : _localizationService.GetResource("consultation.reason.notprovided", customerLanguageId);
                // Participant body positions are {0} participant first name, {1} main customer
                // full name, {2} date, {3} time, {4} duration, {5} type, {6} location, {7} reason,
                // {8} nutritionist name, {9} session type, {10} patient names and {11} main
                // customer full name.
                var body = string.Format(_localizationService.GetResource("customer.newgroupconsultation.participant.body", customerLanguageId),
                    participant.Customer.FirstName, consultation.Customer.FullName,
                    appointmentGlobalTime?.ToString("dd/MM/yyyy"), appointmentGlobalTime?.ToString("HH:mm"),
                    consultation.ChosenDoctorConsultationType.Duration + " " + _localizationService.GetResource("common.minutes", customerLanguageId),
                    type, !string.IsNullOrEmpty(location) ? location : _localizationService.GetResource("consultation.location.online", customerLanguageId),
                    reason, consultation.OnlineNutritionist.FullName,
                    sessionTypeText, _doctorService.GetConsultationPatientsNames(consultation, true), consultation.Customer.FullName);

                if (questionnaireHeaders.Any(hq => hq.RequiredBeforeConsultation))
                {
                    body += string.Format(_localizationService.GetResource("customer.newconsultationwithquestionnaireextension.body", customerLanguageId),
                        _storeContext.CurrentStore.Url);
                }

                var messageInbox = new MessageInbox
                {
                    CreatedOnUtc = DateTime.UtcNow,
                    ReadByReceiver = false,
                    Notification = true,
                    DeletedBySender = false,
                    DeletedByReceiver = false,
                    ToUserId = participant.CustomerId,
                    Subject = subject,
                    Body = body,
                    MessageInboxCategoryId = GetMessageInboxCategoryBySysName(MessageInboxCategoryTypes.Booking.ToString())?.Id,
                    MessageInboxCategoryTypeId = GetMessageInboxCategoryTypeBySysName(MessageInboxCategoryTypeTypes.Notification.ToString())?.Id,
                    PreviousMessageId = 0
                };

                InsertMessage(messageInbox);
            }
        }

        /// <summary>
        /// Sends a Notification to the Specialist when an appointment request is accepted
        /// </summary>
        /// <param name="consultation">Consultation Object</param>
        /// <param name="onlineNutritionist">Online nutritionist profile</param>
        /// <param name="notificationsHubService">Notifications hub service</param>
        public void SendConsultationConfirmationNotificationToSpecialist(Core.Domain.Doctor.Consultation consultation, OnlineNutritionist onlineNutritionist, INotificationsHubService notificationsHubService)
        {
            _medicalAssistantService.GetMedicalAssistantByOnlineNutritionistId(onlineNutritionist.Id);
            var languageId = onlineNutritionist.Customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id) ?? _localizationSettings.DefaultAdminLanguageId;

            var contactText = "";

            var sessionTypeText = consultation.ChosenDoctorConsultationType.GetLocalized(x => x.Title, languageId);
            var typeAndLocation = GetConsultationTypeAndLocation(consultation);
            var type = typeAndLocation.Item1;
            var location = typeAndLocation.Item2;
            if (consultation.IsSpecialistsBoard)
            {
                var otherSpecialistsConcatName = _doctorService.GetConsultationOtherSpecialistsNames(consultation, true);
                sessionTypeText = string.Format((sessionTypeText + " (" + _localizationService.GetResource("dashboard.modal.appointment.details.otherspecialists") + ": " + otherSpecialistsConcatName + ")"));
            }

            if (consultation.IsGroupConsultation)
            {
                // Group body positions are {0} specialist name, {1} date and time, {2} patient
                // names, {3} main customer name, {4} reason, {5} session type, {6} duration as a
                // bare number, {7} type and {8} location.
                var body = string.Format(_localizationService.GetResource("Doctor.NewGroupConsultation.Body", languageId), onlineNutritionist.FullName,
                    CommonHelper.GetAppointmentDateAndHour(consultation)?.ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                        _doctorService.GetConsultationPatientsNames(consultation, true), consultation.Customer.FullName,
                        string.IsNullOrWhiteSpace(consultation.ConsultationReason) ? _localizationService.GetResource("consultation.reason.notprovided", languageId) : consultation.ConsultationReason, sessionTypeText,
                        consultation.ChosenDoctorConsultationType.Duration, type, !string.IsNullOrEmpty(location) ? location : _localizationService.GetResource("consultation.location.online", languageId));
                contactText = body;
            }
            else
            {
                // This is null when the patient is not represented. In that case only the
                // patient's name is shown.
                var legalSupervisor = _customerService.GetLegalSupervisorByRepresentedCustomerId(consultation.CustomerId);

                // Single body positions are {0} specialist name, {1} date and time, {2} patient
                // name, plus a legal supervisor line joined by an HTML line break when one exists.
                // Then come {3} reason, {4} session type, {5} duration, {6} type and {7} location.
                var body = string.Format(_localizationService.GetResource("doctor.newconsultation.body", languageId), onlineNutritionist.FullName,
                    CommonHelper.GetAppointmentDateAndHour(consultation)?.ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                    legalSupervisor != null ? consultation.Customer.FullName + "<br />" + _localizationService.GetResource("consultation.customer.legalSupervisor", languageId) + " " + legalSupervisor?.FullName : consultation.Customer.FullName,
                    string.IsNullOrWhiteSpace(consultation.ConsultationReason) ? _localizationService.GetResource("consultation.reason.notprovided", languageId) : consultation.ConsultationReason, sessionTypeText,
                    consultation.ChosenDoctorConsultationType.Duration,
                    type, !string.IsNullOrEmpty(location) ? location : _localizationService.GetResource("consultation.location.online", languageId));
                contactText = body;
            }

            var messageInbox = new MessageInbox
            {
                CreatedOnUtc = DateTime.UtcNow,
                ReadByReceiver = false,
                Notification = true,
                DeletedBySender = false,
                DeletedByReceiver = false,
                ToUserId = onlineNutritionist.CustomerId,
                MessageInboxCategoryId = GetMessageInboxCategoryBySysName(MessageInboxCategoryTypes.Booking.ToString())?.Id,
                Subject = string.Format(_localizationService.GetResource("doctor.newconsultation.subject", languageId),
                        consultation.DoctorAppointment.AppointmentDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)),
                Body = contactText,
                MessageInboxCategoryTypeId = GetMessageInboxCategoryTypeBySysName(MessageInboxCategoryTypeTypes.Notification.ToString())?.Id,
                PreviousMessageId = 0
            };

            InsertMessage(messageInbox);

            // Notify specialist of new messages (inspects messages tables and counts them then notify specialist through SignalR)
            notificationsHubService.UpdateSpecialistMessagesCounter(onlineNutritionist.Customer.CustomerGuid.ToString(), onlineNutritionist.Customer.Id);
        }

        /// <summary>
        /// Sends a Notification to ALL the Secondary Specialist/s when an appointment request is accepted
        /// </summary>
        /// <param name="consultation">Consultation Object</param>
        /// <param name="notificationsHubService">Signal R notification hub service injection</param>
        public void SendConsultationConfirmationNotificationToSecondarySpecialists(
            Core.Domain.Doctor.Consultation consultation, INotificationsHubService notificationsHubService)
        {
            // Only participants linked to an OnlineNutritionist are specialists. Each one gets
            // their own message and counter push.
            foreach (var participant in consultation.ConsultationParticipants.Where(x => x.OnlineNutritionistId != null))
            {
                SendConsultationConfirmationNotificationToSpecialist(consultation, participant.OnlineNutritionist, notificationsHubService);
            }
        }

        /// <summary>
        /// Inserts a MessageInboxCategory
        /// </summary>
        /// <param name="messageInboxCategory">Message Inbox Category</param>
        public virtual void InsertMessageInboxCategory(MessageInboxCategory messageInboxCategory)
        {
            if (messageInboxCategory == null)
                throw new ArgumentNullException(nameof(messageInboxCategory));

            _messageInboxCategoryRepository.Insert(messageInboxCategory);
        }

        /// <summary>
        /// Updates MessageInboxCategory
        /// </summary>
        /// <param name="messageInboxCategory">Message Inbox Category</param>
        public virtual void UpdateMessageInboxCategory(MessageInboxCategory messageInboxCategory)
        {
            if (messageInboxCategory == null)
                throw new ArgumentNullException(nameof(messageInboxCategory));

            _messageInboxCategoryRepository.Update(messageInboxCategory);
        }

        /// <summary>
        /// Deletes a MessageInboxCategory
        /// </summary>
        /// <param name="messageInboxCategory">Message Inbox Category</param>
        public virtual void DeleteMessageInboxCategory(MessageInboxCategory messageInboxCategory)
        {
            if (messageInboxCategory == null)
                throw new ArgumentNullException(nameof(messageInboxCategory));

            _messageInboxCategoryRepository.Delete(messageInboxCategory);
        }

        /// <summary>
        /// Gets a Message Inbox Category
        /// </summary>
        /// <param name="id">Message Inbox Identifier</param>
        /// <returns>Message Inbox Category</returns>
        public virtual MessageInboxCategory GetMessageInboxCategoryById(int id)
        {
            if (id == 0)
                return null;

            return _messageInboxCategoryRepository.GetById(id);
        }

        /// <summary>
        /// Gets a Message Inbox Category
        /// </summary>
        /// <param name="systemName">Message Inbox Category System Name</param>
        /// <returns>Message Inbox Category</returns>
        public virtual MessageInboxCategory GetMessageInboxCategoryBySysName(string systemName)
        {
            // A null or empty name returns null without a query. With duplicate names, the first
            // row the store returns is used.
            if (string.IsNullOrEmpty(systemName))
                return null;

            return _messageInboxCategoryRepository.Table.Where(x => x.SystemName == systemName).FirstOrDefault();
        }

        /// <summary>
        /// Gets all MessageInboxCategories
        /// </summary>
        /// <param name="includeDoctor">Include categories reserved for doctors</param>
        /// <param name="messageType">Message Inbox Category Type</param>
        /// <returns>MessageInboxCategories</returns>
        public virtual IList<MessageInboxCategory> GetMessageInboxCategories(bool includeDoctor = false, MessageInboxCategoryTypeTypes? messageType = null)
        {
            var query = _messageInboxCategoryRepository.Table;

            // Categories marked DoctorsOnly are hidden unless they are asked for.
            if (!includeDoctor)
                query = query.Where(x => !x.DoctorsOnly);

            if (messageType != null)
            {
                // OneWayMessage selects categories shown in messages. Every other type selects
                // those shown in notifications.
                query = messageType == MessageInboxCategoryTypeTypes.OneWayMessage
                    ? query.Where(x => x.ShowToMessages)
                    : query.Where(x => x.ShowToNotifications);
            }

            query = query.OrderBy(x => x.DisplayOrder);

            return query.ToList();
        }

        /// <summary>
        /// Inserts a MessageInboxCategoryType
        /// </summary>
        /// <param name="messageInboxCategoryType">Message Inbox Category Type</param>
        public virtual void InsertMessageInboxCategoryType(MessageInboxCategoryType messageInboxCategoryType)
        {
            if (messageInboxCategoryType == null)
                throw new ArgumentNullException(nameof(messageInboxCategoryType));

            _messageInboxCategoryTypeRepository.Insert(messageInboxCategoryType);
        }

        /// <summary>
        /// Updates MessageInboxCategoryType
        /// </summary>
        /// <param name="messageInboxCategoryType">Message Inbox Category Type</param>
        public virtual void UpdateMessageInboxCategoryType(MessageInboxCategoryType messageInboxCategoryType)
        {
            if (messageInboxCategoryType == null)
                throw new ArgumentNullException("MessageInboxCategoryType");

            _messageInboxCategoryTypeRepository.Update(messageInboxCategoryType);
        }

        /// <summary>
        /// Deletes a MessageInboxCategoryType
        /// </summary>
        /// <param name="messageInboxCategoryType">Message Inbox Category Type</param>
        public virtual void DeleteMessageInboxCategoryType(MessageInboxCategoryType messageInboxCategoryType)
        {
            if (messageInboxCategoryType == null)
                throw new ArgumentNullException(nameof(messageInboxCategoryType));

            _messageInboxCategoryTypeRepository.Delete(messageInboxCategoryType);
        }

        /// <summary>
        /// Gets a Message Inbox Category Type
        /// </summary>
        /// <param name="id">Message Inbox Category Type</param>
        /// <returns>Message Inbox Category Type</returns>
        public virtual MessageInboxCategoryType GetMessageInboxCategoryTypeById(int id)
        {
            if (id == 0)
                return null;

            return _messageInboxCategoryTypeRepository.GetById(id);
        }

        /// <summary>
        /// Gets a Message Inbox Category Type
        /// </summary>
        /// <param name="systemName">Message Inbox Category Type System Name</param>
        /// <returns>Message Inbox Category Type</returns>
        public virtual MessageInboxCategoryType GetMessageInboxCategoryTypeBySysName(string systemName)
        {
            if (string.IsNullOrEmpty(systemName))
                return null;

            return _messageInboxCategoryTypeRepository.Table.Where(x => x.SystemName == systemName).FirstOrDefault();
        }

        /// <summary>
        /// Gets all MessageInboxCategoryTypes
        /// </summary>
        /// <returns>MessageInboxCategories</returns>
        public virtual IList<MessageInboxCategoryType> GetMessageInboxCategoryTypes()
        {
            var query = _messageInboxCategoryTypeRepository.Table;

            query = query.OrderBy(x => x.DisplayOrder);

            return query.ToList();
        }

        /// <summary>
        /// Gets the full information about a session type and location
        /// </summary>
        /// <returns>Tuple with Item1 (SessionType), Item2 (Location)</returns>
        public Tuple<string, string> GetConsultationTypeAndLocation(Core.Domain.Doctor.Consultation consultation)
        {
            // Define type
            var type = string.Empty;
            // The session type's Name must equal a ConsultationType member name exactly, or
            // Enum.Parse throws an ArgumentException.
            var consultationType =
                _onlineNutritionistService.GetOnlineNutritionistSessionTypeById(consultation.ConsultationType).Name;
            var contype = (Core.Domain.Doctor.ConsultationType)Enum.Parse(typeof(Core.Domain.Doctor.ConsultationType), consultationType);
            // The enum member's description is used as the resource key for the displayed type
            // text.
            type = _localizationService.GetResource(EnumHelper.GetDescription(contype));

            // Define location
            var location = string.Empty;
            // Only Office sessions get a location, taken from the first appointment interval.
            // Otherwise the location stays empty, or is null when there is no interval or no
            // location. Callers replace both cases with the "online" text.
            if (consultationType == Core.Domain.Doctor.ConsultationType.Office.ToString())
            {
                location = consultation.DoctorAppointment.AppointmentIntervals.FirstOrDefault()?.Location?.GetLocalized(x => x.Name);
            }

            return Tuple.Create<string, string>(type, location);
        }

        #endregion
    }
}

/*
 * Stores and queries chat users, chat connections and chat messages through Entity Framework
 * repositories, and passes consultation file lookups to the doctor service. In this code a
 * connection moves through three states: GetChatConnectionIdByGuid creates it as Pending,
 * AssignNextCustomer or AssignNextCustomerForDoctor give it an operator and set Accept, and
 * CloseConversation sets Close. Each connection carries a type string, "support" or "medical", and
 * the two assignment methods each serve one of these queues. Chat users are looked up or created
 * by GetChatUser and linked from messages through FromChatUserId and ToChatUserId. During
 * assignment, messages that a waiting customer sent with no recipient are addressed to the new
 * operator.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Services.Doctors;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Transactions;

namespace Albelio.Services.Common
{
    /// <summary>
    /// Chat service
    /// </summary>
    public class ChatService : IChatService
    {
        #region Fields

        private readonly IRepository<ChatUser> _chatUserRepository;
        private readonly IRepository<ChatMessage> _chatMessageRepository;
        private readonly IRepository<ChatConnection> _chatConnectionRepository;
        private readonly IRepository<Customer> _customerRepository;
        /// <summary>
        /// Used only by GetOnlyChatFiles, which forwards consultation file lookups to it.
        /// </summary>
        private readonly IDoctorService _doctorService;

        #endregion

        #region ctor

        /// <summary>
        /// Stores the four repositories and the doctor service. Each query below reads a
        /// repository's Table and builds LINQ filters, which run in the database when ToList,
        /// FirstOrDefault, Any or Count materializes them.
        /// </summary>
        public ChatService(IRepository<ChatUser> chatUserRepository, IRepository<ChatMessage> chatMessageRepository, IRepository<ChatConnection> chatConnectionRepository, IRepository<Customer> customerRepository, IDoctorService doctorService)
        {
            _chatUserRepository = chatUserRepository;
            _chatMessageRepository = chatMessageRepository;
            _customerRepository = customerRepository;
            this._chatConnectionRepository = chatConnectionRepository;
            this._doctorService = doctorService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="user">ChatUser</param>
        public virtual void InsertChatUser(ChatUser user)
        {
            _chatUserRepository.Insert(user);
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="user">ChatUser</param>
        public virtual void UpdateChatUser(ChatUser user)
        {
            _chatUserRepository.Update(user);
        }

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="conn">ChatConnection</param>
        public virtual void InsertConnection(ChatConnection conn)
        {
            _chatConnectionRepository.Insert(conn);
        }

        /// <summary>
        /// Adds a chat message.
        /// </summary>
        /// <param name="message">Message to add.</param>
        public virtual void InsertDoctorChatMessage(ChatMessage message)
        {
            _chatMessageRepository.Insert(message);
        }

        /// <summary>
        /// Gets the chat message by connection id.
        /// </summary>
        /// <param name="connId">Connection id.</param>
        /// <param name="isFile">File ?</param>
        /// <returns>Chat message.</returns>
        public List<ChatMessage> GetChatMessageByConnId(int connId, bool? isFile = null)
        {
            // Messages are limited to one connection first. The optional file filter is added
            // afterward, so a null isFile returns both file and text messages.
            var query = _chatMessageRepository.Table.Where(x => x.ChatConnectionId == connId);
            if (isFile.HasValue)
            {
                 query = query.Where(x => x.IsFile == isFile);
            }

            // Both sender and recipient users are loaded eagerly with the messages, so callers can
            // read them without further queries.
            return query.Include(x => x.FromChatUser).Include(x => x.ToChatUser).ToList();
        }

        /// <summary>
        /// Gets the chat files by consultation id.
        /// </summary>
        /// <param name="consultationId">Consultation id.</param>
        /// <returns>Chat files.</returns>
        public List<ConsultationUploadedFile> GetOnlyChatFiles(int consultationId)
        {
            // Files come from the doctor service, keyed by consultation rather than by chat
            // messages. ToList materializes whatever sequence it returns.
            var files = _doctorService.GetConsultationFilesByConsultationId(consultationId);

            return files.ToList();
        }

        /// <summary>
        /// Update connection
        /// </summary>
        /// <param name="conn">ChatConnection</param>
        public virtual void UpdateConnection(ChatConnection conn)
        {
            _chatConnectionRepository.Update(conn);
        }

        /// <summary>
        /// Gets a user
        /// </summary>
        /// <param name="id">User identifier</param>
        /// <returns>Chat user</returns>
        public virtual ChatUser GetChatUserById(int id)
        {
            return _chatUserRepository.Table.Where(x => x.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Gets a user by customer Id
        /// </summary>
        /// <param name="id">User Customer identifier</param>
        /// <returns></returns>
        public virtual ChatUser GetChatUserByCustomerId(int id)
        {
            // Chat users with no customer never match. For example, id 7 finds only a row whose
            // CustomerId is 7, and null is returned when there is none.
            return _chatUserRepository.Table.Where(x => x.CustomerId.Value == id).FirstOrDefault();
        }

        /// <summary>
        /// Gets a doctor chat users ids by participants
        /// </summary>
        /// <param name="participants">Consultation participants</param>
        /// <returns></returns>
        public virtual List<ChatUser> GetChatUsersIdsByParticipants(List<ConsultationParticipant> participants)
        {
            // Collects the participants' customer ids. A repeated customer adds a duplicate id,
            // which the Contains filter tolerates, and an empty participant list gives an empty
            // result.
            var ids = new List<int>();
            foreach (var item in participants)
            {
                ids.Add(item.CustomerId);
            }

            // The null check comes before Value, so chat users without a customer are excluded.
            // Contains over the id list becomes a set-membership test in the query.
            var chatUsers = _chatUserRepository.Table.Where(c => c.CustomerId != null && ids.Contains(c.CustomerId.Value));

            return chatUsers.ToList();
        }

        /// <summary>
        /// Gets a user by guid
        /// </summary>
        /// <param name="guid">User guid</param>
        /// <returns></returns>
        public virtual ChatUser GetChatUserByGuid(string guid)
        {
            // The stored guid is compared as text, so the argument must use the same textual guid
            // format to match. No match returns null.
            return _chatUserRepository.Table.Where(x => x.CustomerGuid.ToString() == guid).FirstOrDefault();
        }

        /// <summary>
        /// Gets info about if a connection is open by guid
        /// </summary>
        /// <param name="guid">User identifier</param>
        /// <returns></returns>
        public virtual bool HasActiveChatConnectionByGuid(string guid)
        {
            // Resolves the guid to a chat user, then reports whether any accepted connection has
            // that user on either side, as operator or as customer.
            var chatUser = GetChatUserByGuid(guid);
            return _chatConnectionRepository.Table.Any(x => x.ConnectionState == ConnectionState.Accept && (x.OperatorId == chatUser.Id || x.CustomerId == chatUser.Id));
        }

        /// <summary>
        /// Get messages for user
        /// </summary>
        /// <param name="userId">User identifier</param>
        /// <returns>Messages</returns>
        public virtual List<ChatMessage> GetMessagesForUser(int userId)
        {
            var msgs = _chatMessageRepository.Table.Where(x => x.FromChatUserId == userId).Include(x => x.FromChatUser.Customer.CustomerRoles);

            return msgs.ToList();
        }

        /// <summary>
        /// Get connections
        /// </summary>
        /// <param name="userId">User identifier</param>
        /// <param name="isAdmin">Admin</param>
        /// <returns>Connections</returns>
        public virtual List<ChatConnection> GetConnections(int userId, bool isAdmin, int consultationId = 0)
        {
            // isAdmin picks the side to match: true matches the user as operator, false matches
            // the user as customer. For example, userId 5 with isAdmin true returns connections
            // whose OperatorId is 5.
            var conns = _chatConnectionRepository.Table.Where(x => (isAdmin && x.OperatorId == userId || !isAdmin && x.CustomerId == userId)).Include(x => x.Operator);
            // A consultationId of zero or less leaves out the consultation filter, so all of the
            // user's connections are returned.
            if(consultationId > 0)
            {
                conns = conns.Where(x => x.ConsultationId == consultationId);
            }

            // Oldest connection first, by StartDateTime.
            return conns.OrderBy(x => x.StartDateTime).ToList();
        }

        /// <summary>
        /// Get opened connections
        /// </summary>
        /// <param name="userId">User identifier</param>
        /// <param name="isAdmin">Admin</param>
        /// <returns>Connections</returns>
        public virtual bool CheckIfOpenedConnections(int userId, bool isAdmin)
        {
            // Uses the same side selection as GetConnections but counts only accepted connections.
            // Any count above zero means the user has an open chat.
            if (_chatConnectionRepository.Table.Where(x => (isAdmin && x.OperatorId == userId && x.ConnectionState == ConnectionState.Accept || !isAdmin && x.CustomerId == userId && x.ConnectionState == ConnectionState.Accept)).Include(x => x.Operator).Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the specialist (operator) is participating in the consultation
        /// </summary>
        /// <param name="userId">Specialist user identifier</param>
        /// <param name="consultationId">Consultation identifier</param>
        /// <returns>True if specialist is in an open chat for this consultation, false otherwise</returns>
        public virtual bool CheckIfSpecialistHasOpenedConnections(int userId, int consultationId)
        {
            // Unlike CheckIfOpenedConnections, the user may be on either side of the connection,
            // and the match is limited to one consultation in the Accept state.
            var activeConnections = _chatConnectionRepository.Table
                .Where(x => (x.OperatorId == userId || x.CustomerId == userId) 
                    && x.ConnectionState == ConnectionState.Accept 
                    && x.ConsultationId == consultationId);

            return activeConnections.Any();
        }

        /// <summary>
        /// Get doctor medical connections
        /// </summary>
        /// <param name="userId">User identifier</param>
        /// <returns>Connections</returns>
        public virtual List<ChatConnection> GetDoctorConnections(int userId)
        {
            // Returns every medical connection where this user is the operator, in any state, with
            // the customer side loaded.
            var conns = _chatConnectionRepository.Table.Where(x => x.ConnectionType == "medical" && x.OperatorId == userId).Include(x => x.Customer);

            return conns.ToList();
        }

        /// <summary>
        /// Get doctor medical connections for customer
        /// </summary>
        /// <param name="customerId">Customer identifier</param>
        /// <returns>Connections</returns>
        public virtual List<ChatConnection> GetDoctorConnectionsForCustomer(int customerId)
        {
            // The OperatorId check drops medical connections still waiting in the queue, which
            // have no operator yet.
            var conns = _chatConnectionRepository.Table.Where(x => x.ConnectionType == "medical" && x.CustomerId == customerId && x.OperatorId != null).Include(x => x.Operator);

            return conns.ToList();
        }

        /// <summary>
        /// Get connections messages
        /// </summary>
        /// <param name="connectionId">Connection identifier</param>
        /// <returns>Messages</returns>
        public virtual List<ChatMessage> GetConnectionMessages(int connectionId)
        {
            // Going through ChatConnection means a connection with no operator assigned returns an
            // empty list, even if it has messages.
            return _chatMessageRepository.Table.Where(x => x.ChatConnectionId == connectionId && x.ChatConnection.OperatorId != null).ToList();
        }

        /// <summary>
        /// Get doctor connection
        /// </summary>
        /// <param name="connectionId">Connection identifier</param>
        /// <param name="doctorId">Doctor identifier</param>
        /// <returns>Connection</returns>
        public virtual ChatConnection GetDoctorChatConnection(int connectionId, int doctorId)
        {
            // Returns a row only when the connection id, the operator and the medical type all
            // agree. A connection held by another operator returns null.
            return _chatConnectionRepository.Table.Where(x => x.Id == connectionId && x.OperatorId == doctorId && x.ConnectionType == "medical").Include(x => x.Customer).FirstOrDefault();
        }

        /// <summary>
        /// Get doctor connection
        /// </summary>
        /// <param name="connectionId">Connection identifier</param>
        /// <param name="customerId">Customer identifier</param>
        /// <returns>Connection</returns>
        public virtual ChatConnection GetDoctorChatConnectionForCustomer(int connectionId, int customerId)
        {
            // Works like GetDoctorChatConnection from the customer's side, and the connection must
            // also already have an operator.
            return _chatConnectionRepository.Table.Where(x => x.Id == connectionId && x.CustomerId == customerId && x.ConnectionType == "medical" && x.OperatorId != null).Include(x => x.Operator).FirstOrDefault();
        }

        /// <summary>
        /// Get signalr waiting customers
        /// </summary>
        /// <returns>Customers</returns>
        public virtual List<ChatConnection> GetWaitingCustomersForDoctor()
        {
            // Pending medical connections, whether or not OperatorId is set, with the customer
            // loaded.
            return _chatConnectionRepository.Table.Where(x => x.ConnectionType == "medical" && x.ConnectionState == ConnectionState.Pending).Include(x => x.Customer).ToList();
        }

        /// <summary>
        /// Get opened doctor connection
        /// </summary>
        /// <param name="userId">User identifier</param>
        /// <param name="isAdmin">Admin</param>
        /// <returns>Connection</returns>
        public virtual ChatConnection GetDoctorOpenedConnection(int userId, bool isAdmin)
        {
            // Takes the first accepted medical connection where the user is either operator or
            // customer. With no ordering, which row comes back when several match is not fixed.
            var conn = _chatConnectionRepository.Table.Where(x => (x.OperatorId == userId || x.CustomerId == userId) && x.ConnectionType == "medical" && x.ConnectionState == ConnectionState.Accept).Include(x => x.Customer).FirstOrDefault();

            return conn;
        }

        /// <summary>
        /// Close conversation.
        /// </summary>
        /// <param name="conversationId">Id</param>
        public virtual void CloseConversation(string conversationId)
        {
            // The conversation is found by the text form of its connection guid, the same matching
            // as GetChatConnectionByGuid.
            ChatConnection chatConnection = _chatConnectionRepository.Table.Where(x => x.ConnectionGuid.ToString() == conversationId).FirstOrDefault();
            // Only the state changes. The operator and the messages stay as they are.
            chatConnection.ConnectionState = ConnectionState.Close;
            _chatConnectionRepository.Update(chatConnection);
        }

        /// <summary>
        /// Gets a chat connection by connection guid
        /// </summary>
        /// <param name="guid">Chat connection identifier</param>
        /// <returns></returns>
        public virtual ChatConnection GetChatConnectionByGuid(string guid)
        {
            // Matches the connection guid as text and loads the customer side. Returns null when
            // no connection matches.
            return _chatConnectionRepository.Table.Where(x => x.ConnectionGuid.ToString() == guid).Include(x => x.Customer).FirstOrDefault();
        }

        /// <summary>
        /// Get all chat users
        /// </summary>
        /// <returns>All users</returns>
        public virtual List<ChatUser> GetChatUsers()
        {
            // Loads every chat user row without filtering.
            var users = _chatUserRepository.Table;

            return users.ToList();
        }

        /// <summary>
        /// Gets a chat user by customer
        /// </summary>
        /// <param name="userGuid">User identifier</param>
        /// <param name="insertIfMissing"></param>
        /// <returns>Chat users</returns>
        public virtual ChatUser GetChatUser(Guid userGuid, int customerId, bool insertIfMissing = true)
        {
            // The customer is read first because a new chat user takes its name and CustomerId
            // from it. The customer may be null when customerId matches no row.
            var customer = _customerRepository.Table.Where(x => x.Id == customerId).FirstOrDefault();
            // An existing user matches on either the guid or the customer id, so a known customer
            // arriving with a new guid still gets their existing chat user.
            var chatUser = _chatUserRepository.Table.Where(c => c.CustomerGuid == userGuid || c.CustomerId == customerId).FirstOrDefault();

            // When insertIfMissing is false, a missing user is returned as null and nothing is
            // written.
            if(chatUser == null && insertIfMissing)
            {
                var customerName = customer?.FullName;
                // The name falls back in order: "Client" when there is no customer, then the
                // trimmed full name when it is not blank, then the username. A full name with
                // surrounding spaces is stored trimmed.
                chatUser = new ChatUser()
                {
                    CustomerId = customer?.Id,
                    Name = customer == null ? "Client" : (!string.IsNullOrWhiteSpace(customerName) ? customerName.Trim() : customer.Username),
                    CustomerGuid = userGuid
                };

                _chatUserRepository.Insert(chatUser);
            }

            return chatUser;
        }

        /// <summary>
        /// Inserts a chat message
        /// </summary>
        /// <param name="chatMessage">Chat message</param>
        public virtual ChatMessage InsertChatMessage(ChatMessage chatMessage)
        {
            // A null message is rejected before any repository call.
            if (chatMessage == null)
            {
                throw new ArgumentNullException("chatMessage");
            }

            _chatMessageRepository.Insert(chatMessage);

            // The Any() result is discarded, so the call only enumerates the sender customer's
            // roles collection after the insert. It is skipped for chat users with no customer.
            if (chatMessage.FromChatUser.Customer != null)
                chatMessage.FromChatUser.Customer.CustomerRoles.Any();

            return chatMessage;
        }
       
        /// <summary>
        /// Gets a client by email
        /// </summary>
        /// <param name="email">The email</param>
        /// <returns>The client</returns>
        public virtual Customer GetCustomerByEmail(string email)
        {
            // A blank or whitespace email returns null without querying.
            if (String.IsNullOrWhiteSpace(email))
                return null;

            // Ordering by Id before taking the first row means duplicate emails resolve to the
            // customer with the lowest Id.
            var client = _customerRepository.Table
                .OrderBy(c => c.Id).Where(c => c.Email == email).FirstOrDefault();

            return client;
        }

        /// <summary>
        /// Gets a chat connection by connection guid
        /// </summary>
        /// <param name="guid">Chat connection identifier</param>
        /// <returns></returns>
        public virtual ChatConnection GetChatConnectionIdByGuid(string guid, int customerId, string connectionType)
        {
            // Gets or creates a connection by guid. The string is parsed with new Guid, which
            // throws for null or malformed input before any lookup.
            var chatConnection = _chatConnectionRepository.Table.Where(c => c.ConnectionGuid == new Guid(guid)).FirstOrDefault();
            if (chatConnection == null)
            {
                // A new connection enters the queue as Pending, with no operator and the local
                // current time as StartDateTime. The assignment methods use StartDateTime to pick
                // the oldest waiting connection.
                chatConnection = new ChatConnection()
                {
                    ConnectionGuid = new Guid(guid),
                    ConnectionState = ConnectionState.Pending,
                    CustomerId = customerId,
                    StartDateTime = DateTime.Now,
                    ConnectionType = connectionType
                };

                _chatConnectionRepository.Insert(chatConnection);
            }
            // An existing connection is returned unchanged, and customerId and connectionType are
            // then ignored.
            return chatConnection;
        }

        /// <summary>
        /// Assigns the next customer in queue.
        /// </summary>
        /// <param name="operatorChat">Operator as chat user.</param>
        /// <returns></returns>
        public virtual bool AssignNextCustomer(ChatUser operatorChat, ref ChatUser clientChat, ref string connectionGuid)
        {
            ChatConnection nextClient = null;

            // The queue holds support connections that are Pending and have no operator.
            var conns = _chatConnectionRepository.Table.Where(x => x.OperatorId == null && x.ConnectionState == ConnectionState.Pending && x.ConnectionType == "support");
            var count = conns.Count();
            if (count > 0)
            {
                // The oldest waiting connection by StartDateTime is served first.
                nextClient = conns.OrderBy(x => x.StartDateTime).FirstOrDefault();

                // Complete is reached only after the connection update and all message updates
                // have run, so an exception inside the block leaves the scope without completing
                // it.
                using (var scope = new TransactionScope())
                {
                    nextClient.OperatorId = operatorChat.Id;
                    nextClient.ConnectionState = ConnectionState.Accept;
                    _chatConnectionRepository.Update(nextClient);

                    var messages = _chatMessageRepository.Table;
                    // Messages the waiting customer sent with no recipient are addressed to the
                    // newly assigned operator.
                    messages = messages.Where(x => x.ToChatUserId == null && x.FromChatUserId == nextClient.CustomerId);

                    foreach (var mess in messages)
                    {
                        mess.ToChatUserId = operatorChat.Id;
                        _chatMessageRepository.Update(mess);
                    }

                    scope.Complete();
                }

                // The ref outputs are set only when a connection was assigned, and clientChat
                // takes the connection's Customer chat user. With an empty queue the caller's
                // values are left untouched.
                connectionGuid = nextClient.ConnectionGuid.ToString();
                clientChat = nextClient.Customer;
            }

            // The queue is counted again after the assignment. For example, three waiting gives
            // true with two left, and one waiting gives false once it is taken.
            return _chatConnectionRepository.Table.Where(x => x.OperatorId == null && x.ConnectionState == ConnectionState.Pending && x.ConnectionType == "support").Count() > 0;
        }

        /// <summary>
        /// Assigns the next customer in queue.
        /// </summary>
        /// <param name="operatorChat">Operator as chat user.</param>
        /// <returns>TRUE - if there are more items in the queue; otherwise, FALSE.</returns>
        public virtual bool AssignNextCustomerForDoctor(ChatUser operatorChat, ref ChatUser clientChat, ref string connectionGuid)
        {
            // Check if Specialist has already an opened conversation
            if(_chatConnectionRepository.Table.Where(x => x.OperatorId == operatorChat.Id && x.ConnectionState == ConnectionState.Accept && x.ConnectionType == "medical").Count() > 0)
            {
                // An operator who already holds an accepted medical chat gets false here with the
                // ref values unchanged, so false does not by itself mean the queue is empty.
                return false;
            }

            ChatConnection nextClient = null;

            // The medical queue uses the same selection and oldest-first order as the support
            // queue in AssignNextCustomer.
            var conns = _chatConnectionRepository.Table.Where(x => x.OperatorId == null && x.ConnectionState == ConnectionState.Pending && x.ConnectionType == "medical");
            var count = conns.Count();
            if (count > 0)
            {
                nextClient = conns.OrderBy(x => x.StartDateTime).FirstOrDefault();

                using (var scope = new TransactionScope())
                {
                    nextClient.OperatorId = operatorChat.Id;
                    nextClient.ConnectionState = ConnectionState.Accept;
                    _chatConnectionRepository.Update(nextClient);

                    var messages = _chatMessageRepository.Table;
                    messages = messages.Where(x => x.ToChatUserId == null && x.FromChatUserId == nextClient.CustomerId);

                    foreach (var mess in messages)
                    {
                        mess.ToChatUserId = operatorChat.Id;
                        _chatMessageRepository.Update(mess);
                    }

                    scope.Complete();
                }
                connectionGuid = nextClient.ConnectionGuid.ToString();
                clientChat = nextClient.Customer;
            }

            // Returns whether medical connections are still waiting after this assignment.
            return _chatConnectionRepository.Table.Where(x => x.OperatorId == null && x.ConnectionState == ConnectionState.Pending && x.ConnectionType == "medical").Count() > 0;
        }

        /// <summary>
        /// Returns the same Pending medical set as GetWaitingCustomersForDoctor, without loading
        /// customers.
        /// </summary>
        public List<ChatConnection> GetAllWaitingConnections()
        {
            return _chatConnectionRepository.Table.Where(x => x.ConnectionState == ConnectionState.Pending && x.ConnectionType == "medical").ToList();
        }

        public ChatConnection GetChatConnectionById(int id)
        {
            // Returns null when no connection has this id.
            return _chatConnectionRepository.Table.Where(x => x.Id == id).FirstOrDefault();
        }

        public ChatConnection GetChatConnectionByConsultationId(int consultationId)
        {
            // Zero is treated as no consultation and returns null without a query. When a
            // consultation has several connections, FirstOrDefault without ordering returns any
            // one of them.
            if(consultationId == 0)
            {
                return null;
            }

            return _chatConnectionRepository.Table.Where(x => x.ConsultationId == consultationId).FirstOrDefault();
        }

        public List<ChatConnection> GetChatConnectionsByConsultationId(int consultationId)
        {
            // Zero returns an empty list rather than null, so callers can enumerate the result
            // directly.
            if(consultationId == 0)
            {
                return new List<ChatConnection>();
            }

            return _chatConnectionRepository.Table.Where(x => x.ConsultationId == consultationId).ToList();
        }

        #endregion
    }
}

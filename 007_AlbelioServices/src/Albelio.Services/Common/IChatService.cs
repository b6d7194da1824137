using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using System;
using System.Collections.Generic;

namespace Albelio.Services.Common
{
    public partial interface IChatService
    {
        /// <summary>
        /// Insert new chat message.
        /// </summary>
        /// <param name="chatMessage"></param>
        /// <returns></returns>
        ChatMessage InsertChatMessage(ChatMessage chatMessage);

        /// <summary>
        /// Get user by email
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        Customer GetCustomerByEmail(string email);

        /// <summary>
        /// Get chat user by GUID.
        /// </summary>
        /// <param name="userGuid"></param>
        /// <param name="customerId"></param>
        /// <param name="insertIfMissing"></param>
        /// <returns></returns>
        ChatUser GetChatUser(Guid userGuid, int customerId, bool insertIfMissing = true);

        /// <summary>
        /// Get chat users.
        /// </summary>
        /// <returns></returns>
        List<ChatUser> GetChatUsers();

        /// <summary>
        /// Get chat connection id.
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="customerId"></param>
        /// <param name="connectionType"></param>
        /// <returns></returns>
        ChatConnection GetChatConnectionIdByGuid(string guid, int customerId, string connectionType);

        /// <summary>
        /// Get chat user.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        ChatUser GetChatUserByGuid(string guid);

        /// <summary>
        /// Chat active chat user status.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        bool HasActiveChatConnectionByGuid(string guid);

        /// <summary>
        /// Get chat connection.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        ChatConnection GetChatConnectionByGuid(string guid);

        /// <summary>
        /// Insert a doctor chat message
        /// </summary>
        /// <param name="message">ChatMessage to insert</param>
        void InsertDoctorChatMessage(ChatMessage message);

        /// <summary>
        /// Get messages user messages.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        List<ChatMessage> GetMessagesForUser(int userId);

        /// <summary>
        /// Get all connections for a specific user;
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="isAdmin"></param>
        /// <returns></returns>
        List<ChatConnection> GetConnections(int userId, bool isAdmin, int consultationId = 0);

        /// <summary>
        /// Get opened connection for a specific doctor if exists
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="isAdmin"></param>
        /// <returns></returns>
        ChatConnection GetDoctorOpenedConnection(int userId, bool isAdmin);

        /// <summary>
        /// Close conversation.
        /// </summary>
        /// <param name="conversationId"></param>
        void CloseConversation(string conversationId);

        /// <summary>
        /// Insert chat connection.
        /// </summary>
        /// <param name="conn"></param>
        void InsertConnection(ChatConnection conn);

        /// <summary>
        /// Update chat connection.
        /// </summary>
        /// <param name="conn"></param>
        void UpdateConnection(ChatConnection conn);

        /// <summary>
        /// Check if doctor or user has opened chat connection.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="isAdmin"></param>
        /// <returns></returns>
        bool CheckIfOpenedConnections(int userId, bool isAdmin);

        /// <summary>
        /// Check if specialist has opened connections
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="consultationId"></param>
        /// <returns></returns>
        bool CheckIfSpecialistHasOpenedConnections(int userId, int consultationId);

        /// <summary>
        /// Get chat user by pk.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ChatUser GetChatUserById(int id);

        /// <summary>
        /// Get chat user
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ChatUser GetChatUserByCustomerId(int id);

        /// <summary>
        /// Get chat users by consultation participants
        /// </summary>
        /// <param name="participants"></param>
        /// <returns></returns>
        List<ChatUser> GetChatUsersIdsByParticipants(List<ConsultationParticipant> participants);

        /// <summary>
        /// Get all connections for doctor
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        List<ChatConnection> GetDoctorConnections(int userId);

        /// <summary>
        /// get chat messages for a conversation.
        /// </summary>
        /// <param name="connId"></param>
        /// <returns></returns>
        List<ChatMessage> GetChatMessageByConnId(int connId, bool? isFile = null);

        /// <summary>
        /// Get chat files
        /// </summary>
        /// <param name="consultationId"></param>
        /// <returns></returns>
        List<ConsultationUploadedFile> GetOnlyChatFiles(int consultationId);

        /// <summary>
        /// Gets customers with waiting status
        /// </summary>
        /// <returns></returns>
        List<ChatConnection> GetWaitingCustomersForDoctor();

        /// <summary>
        /// Assign next customer(if exists).
        /// </summary>
        /// <param name="operatorChat"></param>
        /// <param name="clientChat"></param>
        /// <param name="connectionGuid"></param>
        /// <returns></returns>
        bool AssignNextCustomer(ChatUser operatorChat, ref ChatUser clientChat, ref string connectionGuid);

        /// <summary>
        /// Assign next customer(if exists) for the doctor.
        /// </summary>
        /// <param name="operatorChat"></param>
        /// <param name="clientChat"></param>
        /// <param name="connectionGuid"></param>
        /// <returns></returns>
        bool AssignNextCustomerForDoctor(ChatUser operatorChat, ref ChatUser clientChat, ref string connectionGuid);


        /// <summary>
        /// Insert chat user.
        /// </summary>
        /// <param name="user"></param>
        void InsertChatUser(ChatUser user);

        /// <summary>
        /// Get chat connection by id
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="doctorId"></param>
        /// <returns></returns>
        ChatConnection GetDoctorChatConnection(int connectionId, int doctorId);

        /// <summary>
        /// Get chat messages by connection id
        /// </summary>
        /// <param name="connectionId"></param>
        /// <returns></returns>
        List<ChatMessage> GetConnectionMessages(int connectionId);

        /// <summary>
        /// Get chat connections by doctor messages.
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        List<ChatConnection> GetDoctorConnectionsForCustomer(int customerId);

        /// <summary>
        /// Get chat connection.
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        ChatConnection GetDoctorChatConnectionForCustomer(int connectionId, int customerId);

        /// <summary>
        /// Update chat user.
        /// </summary>
        /// <param name="user"></param>
        void UpdateChatUser(ChatUser user);

        /// <summary>
        /// Get all waiting connections for doctor.
        /// </summary>
        /// <returns></returns>
        List<ChatConnection> GetAllWaitingConnections();

        /// <summary>
        /// Get chat connection.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ChatConnection GetChatConnectionById(int id);

        /// <summary>
        /// Get chat connection by consultation id
        /// </summary>
        /// <param name="consultationId"></param>
        /// <returns></returns>
        ChatConnection GetChatConnectionByConsultationId(int consultationId);

        /// <summary>
        /// Get chat connections by consultation id
        /// </summary>
        /// <param name="consultationId"></param>
        /// <returns></returns>
        List<ChatConnection> GetChatConnectionsByConsultationId(int consultationId);
    }
}

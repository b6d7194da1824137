using Albelio.Core.Domain.Doctor;

namespace Albelio.Core.Domain.Common
{
    /// <summary>
    /// Represents a message (or a file) sent in a chat connection
    /// </summary>
    public partial class ChatMessage : BaseEntity
    {
        public int ChatConnectionId { get; set; }

        public virtual ChatConnection ChatConnection { get; set; }

        public int? FromChatUserId { get; set; }

        public virtual ChatUser FromChatUser { get; set; }

        public int? ToChatUserId { get; set; }

        public virtual ChatUser ToChatUser { get; set; }

        public bool IsFile { get; set; }
    }
}

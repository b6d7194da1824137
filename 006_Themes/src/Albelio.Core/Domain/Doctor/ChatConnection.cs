using System;
using Albelio.Core.Domain.Common;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a connection of a chat user
    /// </summary>
    public partial class ChatConnection : BaseEntity
    {
        public Guid ConnectionGuid { get; set; }

        public ConnectionState ConnectionState { get; set; }

        /// <summary>
        /// The chat type: "support" or "medical"
        /// </summary>
        public string ConnectionType { get; set; }

        /// <summary>
        /// The chat user who asked for the chat
        /// </summary>
        public int CustomerId { get; set; }

        public virtual ChatUser Customer { get; set; }

        /// <summary>
        /// The chat user who answers (an operator or a specialist)
        /// </summary>
        public int? OperatorId { get; set; }

        public virtual ChatUser Operator { get; set; }

        public int? ConsultationId { get; set; }

        public DateTime StartDateTime { get; set; }
    }
}

/*
 * E-mail queued for sending, with sender and recipient, content and account id.
 */
using System;

namespace Albelio.Core.Domain.Messages
{
    /// <summary>
    /// Represents an e-mail queued to be sent
    /// </summary>
    public partial class QueuedEmail : BaseEntity
    {
        public string From { get; set; }

        public string FromName { get; set; }

        public string To { get; set; }

        public string ToName { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public int EmailAccountId { get; set; }

        /// <summary>
        /// Counts the attempts made to send this e-mail.
        /// </summary>
        public int SentTries { get; set; }

        /// <summary>
        /// Nullable, unlike CreatedOnUtc.
        /// </summary>
        public DateTime? SentOnUtc { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}

/*
 * Stores one inbox message between two customers, with read and per-side deletion state, an
 * optional category and type, and a link to an earlier message.
 */
using System;
using Albelio.Core.Domain.Customers;

namespace Albelio.Core.Domain.Messages
{
    /// <summary>
    /// Represents a message of the inbox
    /// </summary>
    public partial class MessageInbox : BaseEntity
    {
        /// <summary>
        /// FromUserId and ToUserId are nullable, so a message can have no sender or no receiver
        /// customer.
        /// </summary>
        public int? FromUserId { get; set; }

        public virtual Customer FromUser { get; set; }

        public int? ToUserId { get; set; }

        public virtual Customer ToUser { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public bool ReadByReceiver { get; set; }

        /// <summary>
        /// Each side has its own deletion flag. Deleting for the sender leaves the message visible
        /// to the receiver.
        /// </summary>
        public bool DeletedBySender { get; set; }

        public bool DeletedByReceiver { get; set; }

        public bool Notification { get; set; }

        /// <summary>
        /// ShowInWaitingRoom is a nullable bool, so it can be true, false or unset.
        /// </summary>
        public bool? ShowInWaitingRoom { get; set; }

        /// <summary>
        /// PreviousMessageId is a non-nullable int, so a message that follows no other still
        /// carries a value, 0 by default.
        /// </summary>
        public int PreviousMessageId { get; set; }

        public int? MessageInboxCategoryId { get; set; }

        public virtual MessageInboxCategory MessageInboxCategory { get; set; }

        public int? MessageInboxCategoryTypeId { get; set; }

        public virtual MessageInboxCategoryType MessageInboxCategoryType { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}

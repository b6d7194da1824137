/*
 * Localizable e-mail template with subject and body, an active flag and the id of the sending
 * e-mail account.
 */
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Messages
{
    /// <summary>
    /// Represents a message template
    /// </summary>
    public partial class MessageTemplate : BaseEntity, ILocalizedEntity
    {
        public string Name { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public bool IsActive { get; set; }

        public int EmailAccountId { get; set; }
    }
}

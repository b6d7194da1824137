/*
 * Defines a category of inbox messages: its names, its order, and flags for audience and for
 * whether it appears with messages or notifications.
 */
namespace Albelio.Core.Domain.Messages
{
    /// <summary>
    /// Represents a category of inbox messages
    /// </summary>
    public partial class MessageInboxCategory : BaseEntity
    {
        public string Name { get; set; }

        public string SystemName { get; set; }

        /// <summary>
        /// DoctorsOnly and PatientsOnly are separate flags. Nothing here stops both, or neither,
        /// from being set.
        /// </summary>
        public bool DoctorsOnly { get; set; }

        public bool ShowToMessages { get; set; }

        public bool ShowToNotifications { get; set; }

        public int DisplayOrder { get; set; }

        public bool PatientsOnly { get; set; }
    }
}

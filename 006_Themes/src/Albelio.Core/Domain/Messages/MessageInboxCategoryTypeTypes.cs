namespace Albelio.Core.Domain.Messages
{
    /// <summary>
    /// Inbox message category types
    /// </summary>
    public enum MessageInboxCategoryTypeTypes
    {
        ToUser = 1,
        Notification = 2,
        OneWayMessage = 3,
        NewOnlineContent = 4
    }
}

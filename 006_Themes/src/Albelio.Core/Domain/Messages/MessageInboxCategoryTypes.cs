/*
 * Lists the inbox message categories. Values start at 1, so default(MessageInboxCategoryTypes),
 * which is 0, matches no named member.
 */
namespace Albelio.Core.Domain.Messages
{
    /// <summary>
    /// Inbox message categories
    /// </summary>
    public enum MessageInboxCategoryTypes
    {
        Admin = 1,
        Specialist = 2,
        Booking = 3,
        CustomerNotification = 4,
        DocumentUploadToAdmin = 5,
        DocumentUploadToNutritionistList = 6,
        DocumentUploadToPatientList = 7,
        ReplyToAdmin = 8,
        ToDo = 9
    }
}

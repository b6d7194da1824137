namespace Albelio.Services.Messages
{
    /// <summary>
    /// Queued e-mail service
    /// </summary>
    public partial class QueuedEmailService : IQueuedEmailService
    {
    }
}

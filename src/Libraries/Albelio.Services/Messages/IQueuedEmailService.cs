namespace Albelio.Services.Messages
{
    /// <summary>
    /// Queued e-mail service (the e-mails are queued by the workflow message service)
    /// </summary>
    public partial interface IQueuedEmailService
    {
    }
}

/*
 * Declares operations to queue Sms items, send them, update queued entries, and list ready ones
 * for a given maximum try count.
 */
using Albelio.Core.Domain.Messages;

namespace Albelio.Services.Messages
{
    public partial interface ISmsService
    {
        void InsertSmsInQueue(Sms sms);
        void SendSms(Sms sms);
        void UpdateSmsQueueItem(Sms sms);
        System.Collections.Generic.List<Sms> GetReadySmsList(int maxTries);
    }
}

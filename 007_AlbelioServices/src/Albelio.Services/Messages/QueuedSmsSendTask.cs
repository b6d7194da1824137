/*
 * Scheduled task that sends queued text messages. It reads a maximum try count from settings,
 * fetches queued messages still under that limit and not yet sent, and sends each one. It saves
 * each message afterwards, whether sending worked or failed.
 */
using Albelio.Services.Configuration;
using Albelio.Services.Logging;
using Albelio.Services.Tasks;
using System;

namespace Albelio.Services.Messages
{
    public class QueuedSmsSendTask : ITask
    {
        private readonly ISmsService _smsService;
        private readonly ILogger _logger;
        private readonly ISettingService _settings;

        public QueuedSmsSendTask(ISmsService smsService, ILogger logger, ISettingService settings)
        {
            this._smsService = smsService;
            this._logger = logger;
            this._settings = settings;
        }

        public virtual void Execute()
        {
            int MaxTries = _settings.GetSettingByKey<int>("smsmaxtries");
            var queuedSMSs = _smsService.GetReadySmsList(MaxTries);
            foreach (var queuedSMS in queuedSMSs)
            {
                try
                {
                    // On success the try count goes up and SentOnUtc is set, which keeps the
                    // message out of later ready lists.
                    _smsService.SendSms(queuedSMS);
                    //update send tries and send date
                    queuedSMS.SentTries = queuedSMS.SentTries + 1;
                    queuedSMS.SentOnUtc = DateTime.Now;

                    _smsService.UpdateSmsQueueItem(queuedSMS);
                }
                catch (Exception exc)
                {
                    // A failure is logged and counted, but SentOnUtc stays null. The message is
                    // therefore retried on later runs until SentTries reaches the setting, and the
                    // loop continues with the next message.
                    _logger.Error(string.Format("Error sending sms. {0}", exc.Message), exc);
                    queuedSMS.SentTries = queuedSMS.SentTries + 1;
                    _smsService.UpdateSmsQueueItem(queuedSMS);
                }
            }
        }
    }
}

/*
 * Stores queued text messages through a repository and sends them through a generated SOAP client.
 * The credentials are read from settings on every send. The task picks messages with
 * GetReadySmsList, sends them with SendSms and saves them with UpdateSmsQueueItem.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.Messages;
using Albelio.Services.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.Messages
{
    public class SmsService : ISmsService
    {
        private readonly IRepository<Sms> _smsQueueRepository;
        private readonly ISettingService _settings;

        public SmsService(IRepository<Sms> smsQueueRepository, 
            ISettingService settings)
        {
            _smsQueueRepository = smsQueueRepository;
            _settings = settings;
        }

        public void InsertSmsInQueue(Sms sms)
        {
            _smsQueueRepository.Insert(sms);
        }

        public void SendSms(Sms sms)
        {
            var userName = _settings.GetSettingByKey<string>("mobilpaysmsuser");
            var userKey = _settings.GetSettingByKey<string>("mobilpaysmskey");

            // A new client is created for each message sent.
            MobilPaySmsService.Soap_Api_ServicePortClient client = new MobilPaySmsService.Soap_Api_ServicePortClient();
            // Only the credentials, phone number, text, current time and message Id change between
            // calls; the remaining arguments are constants.
            client.sendSmsAuthKey(userName, userKey, "", sms.PhoneNo, sms.Text, DateTime.Now,
                                        0, "", sms.Id.ToString(), "");
        }

        public void UpdateSmsQueueItem(Sms sms)
        {
            _smsQueueRepository.Update(sms);
        }

        public List<Sms> GetReadySmsList(int maxTries)
        {
            // A message is ready when it has fewer than maxTries attempts and no sent time. For
            // example, with maxTries 3, rows with 0, 1 or 2 tries qualify, and a row with 3 tries
            // is never returned again.
            return _smsQueueRepository.Table.Where(x => x.SentTries < maxTries && x.SentOnUtc == null).ToList();
        }
    }
}

using System;

namespace Albelio.Core.Domain.Messages
{
    /// <summary>
    /// Represents a text message (SMS) queued to be sent
    /// </summary>
    public partial class Sms : BaseEntity
    {
        public string PhoneNo { get; set; }

        public string Text { get; set; }

        public int SentTries { get; set; }

        public DateTime? SentOnUtc { get; set; }
    }
}

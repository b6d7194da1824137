using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Messages
{
    /// <summary>
    /// E-mail account settings
    /// </summary>
    public class EmailAccountSettings : ISettings
    {
        public int DefaultEmailAccountId { get; set; }
    }
}

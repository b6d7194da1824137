using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Localization
{
    /// <summary>
    /// Localization settings
    /// </summary>
    public class LocalizationSettings : ISettings
    {
        /// <summary>
        /// Gets or sets the language of the admin area and of the messages the admin area sends
        /// </summary>
        public int DefaultAdminLanguageId { get; set; }
    }
}

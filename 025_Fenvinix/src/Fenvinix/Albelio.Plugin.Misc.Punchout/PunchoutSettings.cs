using Albelio.Core.Configuration;

namespace Albelio.Plugin.Misc.Punchout
{
    /// <summary>
    /// Represents settings for the Punchout plugin.
    /// </summary>
    public class PunchoutSettings : ISettings
    {
        /// <summary>
        /// Gets or sets the API key used to authenticate PunchOut service requests.
        /// This key is compared against the Access/ApiKey header in SetupRequest or MergeRequest.
        /// </summary>
        public string ApiKey { get; set; }
    }
}

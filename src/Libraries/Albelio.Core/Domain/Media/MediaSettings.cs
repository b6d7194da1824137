using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Media
{
    /// <summary>
    /// Media settings
    /// </summary>
    public class MediaSettings : ISettings
    {
        /// <summary>
        /// Gets or sets the largest width or height (pixels) of an uploaded picture that is validated
        /// </summary>
        public int MaximumImageSize { get; set; } = 1980;

        /// <summary>
        /// Gets or sets the largest file (in MB) customers and specialists may upload
        /// </summary>
        public int MaxFileSize { get; set; } = 10;
    }
}

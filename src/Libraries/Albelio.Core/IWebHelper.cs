namespace Albelio.Core
{
    /// <summary>
    /// Web helper
    /// </summary>
    public partial interface IWebHelper
    {
        /// <summary>
        /// Gets the store location: the host the request came to, or the store's URL outside a request; ends with "/"
        /// </summary>
        string GetStoreLocation(bool useSsl);

        /// <summary>
        /// Maps a virtual path to a physical disk path
        /// </summary>
        string MapPath(string path);

        /// <summary>
        /// Gets a value indicating whether the client is being redirected to a new location
        /// </summary>
        bool IsRequestBeingRedirected { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the client is being redirected by a POST to a new location
        /// </summary>
        bool IsPostBeingDone { get; set; }
    }
}

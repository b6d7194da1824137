using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Orders
{
    /// <summary>
    /// Order settings
    /// </summary>
    public class OrderSettings : ISettings
    {
        /// <summary>
        /// Gets or sets the minimum interval in seconds between two orders of a customer (0: none)
        /// </summary>
        public int MinimumOrderPlacementInterval { get; set; }
    }
}

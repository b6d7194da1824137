using System.Collections.Generic;
using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// The result of placing an order
    /// </summary>
    public partial class PlaceOrderResult
    {
        public IList<string> Errors { get; } = new List<string>();

        public bool Success => Errors.Count == 0;

        public void AddError(string error)
        {
            Errors.Add(error);
        }

        /// <summary>
        /// Gets or sets the placed order
        /// </summary>
        public Order PlacedOrder { get; set; }
    }
}

using System.Collections.Generic;

namespace Albelio.Plugin.Misc.Punchout.Models
{
    /// <summary>
    /// The ERP's request that opens a punchout session for one of the shop's customers
    /// </summary>
    public class PunchoutSetupRequest
    {
        public string SessionToken { get; set; }

        public string ApiKey { get; set; }

        /// <summary>
        /// The ERP's gateway: the cart goes back to its "start-sso-checkout"
        /// </summary>
        public string GatewayBaseUrl { get; set; }

        /// <summary>
        /// "create", "edit" or "inspect"
        /// </summary>
        public string Operation { get; set; }

        /// <summary>
        /// The shop customer's e-mail
        /// </summary>
        public string Username { get; set; }

        public SelectedItem SelectedItem { get; set; }

        /// <summary>
        /// The ERP's items, put into the customer's cart
        /// </summary>
        public List<CartItem> Items { get; set; } = new();
    }

    public class SelectedItem
    {
        public string SupplierPartId { get; set; }
    }
}

/*
 * Carries the WelmeMex key, salt and transaction mode between the admin Configure view and the
 * controller, with display names taken from locale resources.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Albelio.Plugin.Payments.WelmeMex.Models
{
    public class ConfigurationModel : BaseAlbelioModel
    {
        [AlbelioResourceDisplayName("Plugins.Payments.WelmeMex.Api_Key")]
        public string Api_Key { get; set; }
        [AlbelioResourceDisplayName("Plugins.Payments.WelmeMex.Salt")]
        public string Salt { get; set; }

        /// <summary>
        /// Selected mode as an integer, cast to TransactMode on save; TransactModeValues only fills
        /// the drop-down.
        /// </summary>
        public int TransactModeId { get; set; }
        [AlbelioResourceDisplayName("Plugins.Payments.WelmeMex.TransactMode")]
        public SelectList TransactModeValues { get; set; } 
    }
}

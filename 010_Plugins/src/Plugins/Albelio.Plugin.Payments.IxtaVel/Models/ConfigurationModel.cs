/*
 * Form model for the admin settings page, carrying the key, salt and transaction mode that
 * Configure copies to and from the settings.
 */
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Plugin.Payments.IxtaVel.Models
{
    public class ConfigurationModel : BaseAlbelioModel
    {
        
        [AlbelioResourceDisplayName("Plugins.Payments.IxtaVel.Api_Key")]
        public string Api_Key { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.IxtaVel.Salt")]
        public string Salt { get; set; }


        /// <summary>
        /// Holds the TransactMode enum value as an integer.
        /// </summary>
        public int TransactModeId { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.IxtaVel.TransactMode")]
        public SelectList TransactModeValues { get; set; }
      
    }
}

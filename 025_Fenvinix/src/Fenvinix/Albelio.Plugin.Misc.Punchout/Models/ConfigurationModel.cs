/*
 * Admin form record with the single API key field, labeled through a localized resource key.
 */
using Albelio.Web.Framework.Models;
using Albelio.Web.Framework.Mvc.ModelBinding;

namespace Albelio.Plugin.Misc.Punchout.Models
{
    public record ConfigurationModel : BaseAlbelioModel
    {
        [AlbelioResourceDisplayName("Plugins.Misc.Punchout.Fields.Apikey")]
        public string ApiKey { get; set; }
    }
}

/*
 * Holds one language's translated Name for a language being edited, tagged with the LanguageId it
 * belongs to, for per-language editing forms.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Admin.Models.Localization
{
    public class LanguageLocalizedModel : ILocalizedModelLocal
    {
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.Configuration.Languages.Fields.Name")]
        public string Name { get; set; }
    }
}

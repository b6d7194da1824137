/*
 * Carries a language name and a language code as plain strings on a BaseAlbelioModel. Each label
 * is looked up through a resource key.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Framework.Localization;
namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class OnlineNutritionistLanguageListModel : BaseAlbelioModel
    {
        [AlbelioResourceDisplayName("LanguageNomenclator.LanguageName")]
        public string LanguageName { get; set; }
        [AlbelioResourceDisplayName("LanguageNomenclator.LanguageCode")]
        public string LanguageCode { get; set; }
    }
}

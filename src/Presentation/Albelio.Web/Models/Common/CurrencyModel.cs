/*
 * A currency's model carrying just its display name and symbol.
 */
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.Common
{
    public partial class CurrencyModel : BaseAlbelioEntityModel
    {
        public string Name { get; set; }

        public string CurrencySymbol { get; set; }
    }
}

/*
 * Carries a product's id and the configured button text to the button view.
 */
using Albelio.Web.Framework.Models;

namespace Albelio.Plugin.Widgets.QuickView.Models;

public record QuickViewButtonModel : BaseAlbelioModel
{
    public int ProductId { get; set; }

    public string ButtonText { get; set; }
}

/*
 * Holds a product id and the sliders attached to that product.
 */
using Albelio.Web.Framework.Models;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Models;

public record ProductSliderModel : BaseAlbelioModel
{
    public int ProductId { get; set; }

    public List<SliderCollectionItem> Sliders { get; set; } = new();
}

/*
 * Holds the content packs attached to one product, identified by ProductId. It also holds a
 * smaller draft entry of title, widget zone, width and height, with no margins or full-screen
 * flag.
 */
using Albelio.Web.Framework.Mvc.ModelBinding;
using Albelio.Web.Framework.Models;

namespace Albelio.Plugin.Widgets.ContentPack.Models;

public record ProductContentPackModel : BaseAlbelioModel
{
    #region Properties

    public int ProductId { get; set; }

    public IList<ContentPackItem> Packs { get; set; } = new List<ContentPackItem>();

    public string NewTitle { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.ContentPack.ProductContentPack.WidgetZone")]
    public string NewWidgetZone { get; set; }
    
    [AlbelioResourceDisplayName("Plugins.Widgets.ContentPack.Width")]
    public int NewWidth { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.ContentPack.Height")]
    public int NewHeight { get; set; } = 500;

    #endregion
}

/*
 * Holds a product's existing flipbooks plus the settings for adding one more. The New-prefixed
 * properties have their display labels looked up from the named resource keys. The constructor
 * seeds the defaults below.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Web.Framework.Models;
using Albelio.Web.Framework.Mvc.ModelBinding;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Models;

/// <summary>
/// Represents a product flipbook model
/// </summary>
public record ProductFlipbookModel : BaseAlbelioModel
{
    public ProductFlipbookModel()
    {
        // Starting with an empty list means a freshly built model never has a null collection,
        // though the public setter can still replace it.
        Flipbooks = new List<FlipbookItem>();
        // A new flipbook defaults to height 700 and background #2c2c2c, while NewFlipbookWidth
        // stays 0 and NewFullPage stays false unless set.
        NewFlipbookHeight = 700;
        NewBackgroundColor = "#2c2c2c";
    }

    public int ProductId { get; set; }
    public IList<FlipbookItem> Flipbooks { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.ProductFlipbook.WidgetZone")]
    public string NewWidgetZone { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.FlipbookHeight")]
    public int NewFlipbookHeight { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.FlipbookWidth")]
    public int NewFlipbookWidth { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.FullPage")]
    public bool NewFullPage { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.BackgroundColor")]
    public string NewBackgroundColor { get; set; }
}

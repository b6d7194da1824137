namespace Albelio.Plugin.Widgets.PdfFlipbook.Models;

/// <summary>
/// Represents a single flipbook configuration
/// </summary>
public class FlipbookItem
{
    /// <summary>
    /// Identifier of this flipbook entry
    /// </summary>
    public string ClientId { get; set; }

    /// <summary>
    /// Book-version id
    /// </summary>
    public string BookVersion { get; set; }

    /// <summary>
    /// Number of pages in the generated flipbook
    /// </summary>
    public int TotalPages { get; set; }

    /// <summary>
    /// PDF file name
    /// </summary>
    public string PdfFileName { get; set; }

    /// <summary>
    /// Widget zone ID where this flipbook is displayed
    /// </summary>
    public string WidgetZone { get; set; }

    /// <summary>
    /// Flipbook viewer height
    /// </summary>
    public int FlipbookHeight { get; set; } = 700;

    /// <summary>
    /// Flipbook viewer width
    /// </summary>
    public int FlipbookWidth { get; set; }

    /// <summary>
    /// Whether to use full-page mode for this flipbook
    /// </summary>
    public bool FullPage { get; set; }

    /// <summary>
    /// Background color for the flipbook widget (hex, e.g. #2c2c2c)
    /// </summary>
    public string BackgroundColor { get; set; } = "#2c2c2c";

    /// <summary>
    /// Magazine title
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Gap above the widget (px)
    /// </summary>
    public int MarginTop { get; set; }

    /// <summary>
    /// Gap right of the widget (px)
    /// </summary>
    public int MarginRight { get; set; }

    /// <summary>
    /// Gap below the widget (px)
    /// </summary>
    public int MarginBottom { get; set; }

    /// <summary>
    /// Gap left of the widget (px)
    /// </summary>
    public int MarginLeft { get; set; }

    /// <summary>
    /// Book number (1 = first magazine)
    /// </summary>
    public int BookNumber { get; set; } = 1;
}

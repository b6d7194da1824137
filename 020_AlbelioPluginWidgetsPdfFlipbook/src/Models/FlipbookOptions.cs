namespace Albelio.Plugin.Widgets.PdfFlipbook.Models;

/// <summary>
/// Options for flipbook rendering
/// </summary>
public class FlipbookOptions
{
    /// <summary>
    /// DPI for PDF rendering (higher = better quality but larger files)
    /// </summary>
    public int PageDpi { get; set; } = 300;

    /// <summary>
    /// Thumbnail width in pixels
    /// </summary>
    public int ThumbnailWidth { get; set; } = 175;

    /// <summary>
    /// Thumbnail height in pixels
    /// </summary>
    public int ThumbnailHeight { get; set; } = 227;

    /// <summary>
    /// JPEG quality (1-100)
    /// </summary>
    public int JpegQuality { get; set; } = 90;

    /// <summary>
    /// Full-size front cover image
    /// </summary>
    public string FrontCoverImagePath { get; set; }

    /// <summary>
    /// Full-size back cover image
    /// </summary>
    public string BackCoverImagePath { get; set; }

    /// <summary>
    /// Include covers as pages
    /// </summary>
    public bool IncludeCovers { get; set; } = true;

    /// <summary>
    /// Maximum pages to process
    /// </summary>
    public int MaxPages { get; set; } = 0;

    /// <summary>
    /// Book number (1 = first magazine)
    /// </summary>
    public int BookNumber { get; set; } = 1;
}

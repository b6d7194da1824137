namespace Albelio.Plugin.Widgets.PdfFlipbook.Models;

/// <summary>
/// Information about a generated flipbook page
/// </summary>
public class FlipbookPageInfo
{
    /// <summary>
    /// Page number
    /// </summary>
    public int PageNumber { get; set; }

    /// <summary>
    /// Path to the full-size image
    /// </summary>
    public string ImagePath { get; set; } = string.Empty;

    /// <summary>
    /// Path to the thumbnail
    /// </summary>
    public string ThumbnailPath { get; set; } = string.Empty;

    /// <summary>
    /// Page width
    /// </summary>
    public float PageWidth { get; set; }

    /// <summary>
    /// Page height
    /// </summary>
    public float PageHeight { get; set; }
}

using Albelio.Core.Configuration;

namespace Albelio.Plugin.Widgets.PdfFlipbook;

/// <summary>
/// Properties without an initializer start as null, zero or false; only BookNumber and
/// BackgroundColor have non-default starting values.
/// </summary>
public class PdfFlipbookSettings : ISettings
{
    public string ClientId { get; set; }
    public string BookVersion { get; set; }
    public int TotalPages { get; set; }
    public int FlipbookHeight { get; set; }
    public int FlipbookWidth { get; set; }
    public bool FullPage { get; set; }
    public string PdfFileName { get; set; }
    public string WidgetZones { get; set; }
    public string PurchaseCode { get; set; }

    /// <summary>
    /// JSON array of flipbook items.
    /// </summary>
    public string FlipbooksJson { get; set; }

    /// <summary>
    /// Whether a free trial flipbook has already been issued.
    /// </summary>
    public bool TrialIssued { get; set; }

    /// <summary>
    /// Next flipbook number.
    /// </summary>
    public int BookNumber { get; set; } = 1;

    /// <summary>
    /// Starts as a six-digit hex color string rather than null.
    /// </summary>
    public string BackgroundColor { get; set; } = "#2c2c2c";
}

namespace Albelio.Plugin.Widgets.PdfFlipbook.Models;

/// <summary>
/// Result of flipbook generation
/// </summary>
public class FlipbookResult
{
    /// <summary>
    /// Whether generation succeeded
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    /// Error message if failed
    /// </summary>
    public string ErrorMessage { get; set; }

    /// <summary>
    /// Path to the output folder
    /// </summary>
    public string OutputPath { get; set; } = string.Empty;

    /// <summary>
    /// Book-version folder name
    /// </summary>
    public string BookVersionFolder { get; set; } = string.Empty;

    /// <summary>
    /// Total number of pages
    /// </summary>
    public int TotalPages { get; set; }

    /// <summary>
    /// List of generated page information
    /// </summary>
    public List<FlipbookPageInfo> Pages { get; set; } = new();

    /// <summary>
    /// Path to the generated configuration.xml
    /// </summary>
    public string ConfigurationXmlPath { get; set; } = string.Empty;

    /// <summary>
    /// Path to the generated Book.xml
    /// </summary>
    public string BookXmlPath { get; set; } = string.Empty;

    /// <summary>
    /// Width of the flipbook pages
    /// </summary>
    public float PageWidth { get; set; }

    /// <summary>
    /// Height of the flipbook pages
    /// </summary>
    public float PageHeight { get; set; }

    /// <summary>
    /// Creates a failed result with an error message
    /// </summary>
    public static FlipbookResult Fail(string errorMessage) => new()
    {
        Success = false,
        ErrorMessage = errorMessage
    };
}

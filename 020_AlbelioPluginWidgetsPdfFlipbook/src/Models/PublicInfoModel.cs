/*
 * Carries what a public flipbook display needs: file references as strings, a viewer base path,
 * sizing, page count, background color, a licensing flag and four margins.
 */
using Albelio.Web.Framework.Models;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Models;

/// <summary>
/// Represents a public info model
/// </summary>
public record PublicInfoModel : BaseAlbelioModel
{
    public PublicInfoModel()
    {
        // The strings default to empty rather than null, and the background color to #2c2c2c. All
        // numeric fields, margins and TotalPages included, start at 0, and IsLicensed starts
        // false.
        IMGFiles = string.Empty;
        JSONFile = string.Empty;
        PDFFile = string.Empty;
        ViewerBasePath = string.Empty;
        BackgroundColor = "#2c2c2c";
    }

    public string IMGFiles { get; set; }
    public string JSONFile { get; set; }
    public string PDFFile { get; set; }
    public string ViewerBasePath { get; set; }
    public int FlipbookHeight { get; set; }
    public int FlipbookWidth { get; set; }
    public bool FullPage { get; set; }
    public int TotalPages { get; set; }
    public string BackgroundColor { get; set; }

    public bool IsLicensed { get; set; }

    public int MarginTop { get; set; }
    public int MarginRight { get; set; }
    public int MarginBottom { get; set; }
    public int MarginLeft { get; set; }
}

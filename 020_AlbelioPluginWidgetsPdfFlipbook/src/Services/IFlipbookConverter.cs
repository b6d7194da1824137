/*
 * Declares the contract for converting a PDF, read from a stream or a file path, into a flipbook
 * for one client under a base output path, along with page counting and lookup of the current book
 * version.
 */
using Albelio.Plugin.Widgets.PdfFlipbook.Models;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Services;

public interface IFlipbookConverter
{
    Task<FlipbookResult> ConvertAsync(
        Stream pdfStream,
        Guid clientId,
        string baseOutputPath,
        string templatePath = null,
        FlipbookOptions options = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike the stream overload, templatePath has no default value here.
    /// </summary>
    Task<FlipbookResult> ConvertAsync(
        string pdfFilePath,
        Guid clientId,
        string baseOutputPath,
        string templatePath,
        FlipbookOptions options = null,
        CancellationToken cancellationToken = default);

    int GetPageCount(Stream pdfStream);
    string GetCurrentBookVersion(string baseOutputPath, Guid clientId);
}

/*
 * Turns a PDF into a folder-based flip-book for one client. The stream overload runs the whole
 * pipeline: it saves the PDF under a per-client folder, opens it with Docnet at a scale derived
 * from the requested DPI, and renames the newest bbN folder to bbN+1 so the new output lands
 * there. It then writes template files, one PNG plus thumbnail per page, a JSON text layer built
 * by grouping character boxes into runs, covers, a blank page, the book and configuration XML and
 * a books.xml entry. Any failure, cancellation included, comes back as a failed FlipbookResult
 * instead of an exception.
 */
using System.Xml;
using Docnet.Core;
using Docnet.Core.Models;
using Docnet.Core.Readers;
using Microsoft.Extensions.Logging;
using Albelio.Plugin.Widgets.PdfFlipbook.Models;
using SkiaSharp;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Services;

/// <summary>
/// Converts PDF files into flip-book page images using Docnet.Core (PDFium rendering engine).
/// </summary>
public class FlipbookConverter : IFlipbookConverter
{
    private readonly ILogger<FlipbookConverter> _logger;

    public FlipbookConverter(ILogger<FlipbookConverter> logger)
    {
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task<FlipbookResult> ConvertAsync(
        string pdfFilePath,
        Guid clientId,
        string baseOutputPath,
        string templatePath,
        FlipbookOptions? options = null,
        CancellationToken cancellationToken = default)
    {
        // A missing file is reported as a failed result before any folder is created for the
        // client.
        if (!File.Exists(pdfFilePath))
            return FlipbookResult.Fail($"PDF file not found: {pdfFilePath}");

        // The await using keeps the file open until the stream overload has finished copying it,
        // and disposes it only after that call completes.
        await using var fileStream = File.OpenRead(pdfFilePath);
        return await ConvertAsync(fileStream, clientId, baseOutputPath, templatePath, options, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<FlipbookResult> ConvertAsync(
        Stream pdfStream,
        Guid clientId,
        string baseOutputPath,
        string templatePath,
        FlipbookOptions? options = null,
        CancellationToken cancellationToken = default)
    {
        // Null options fall back to a default FlipbookOptions, so every later read of options is
        // safe from null.
        options ??= new FlipbookOptions();

        // Every step below runs inside this try, so IO, Docnet and XML errors all become a failed
        // result. Files already written before the error stay on disk.
        try
        {
            // 1. Create Output Directories (use ClientId GUID as folder name)
            var clientFolder = Path.Combine(baseOutputPath, clientId.ToString());
            // CreateDirectory does nothing if the client folder already exists, so repeated
            // conversions reuse it.
            Directory.CreateDirectory(clientFolder);

            // 2. Save PDF as katalog{bookNumber}.pdf
            var pdfSavePath = Path.Combine(clientFolder, $"katalog{options.BookNumber}.pdf");
            // Docnet is opened from this saved path, so the copy must finish first. A later run
            // with the same book number overwrites this file, and the copy starts at the stream's
            // current position.
            await using (var fileStream = File.Create(pdfSavePath))
                await pdfStream.CopyToAsync(fileStream, cancellationToken);

            // 3. Open PDF with Docnet
            // Docnet requires Scale > 0, so the scale derived from the DPI is at least 1.
            int scalingFactor = Math.Max(1, (int)Math.Round(options.PageDpi / 72.0));
            // PDF sizes are in points of 1/72 inch, so the scale is DPI/72 rounded. For example,
            // 150 DPI gives 2.08, which rounds to 2, while 30 DPI gives 0.42, which rounds to 0
            // and is raised to 1. Every page reader from this document renders at this one scale.
            using var docReader = DocLib.Instance.GetDocReader(pdfSavePath, new PageDimensions((double)scalingFactor));
            int pageCount = docReader.GetPageCount();

            // An empty PDF fails here, but the saved katalog file and the client folder from the
            // steps above remain.
            if (pageCount == 0)
                return FlipbookResult.Fail("PDF contains no pages.");

            // A MaxPages of zero or less means no limit. With MaxPages 50, a 60-page PDF fails.
            // Both checks run before the version folder is advanced, so a rejected PDF leaves the
            // existing bbN folders untouched.
            if (options.MaxPages > 0 && pageCount > options.MaxPages)
                return FlipbookResult.Fail($"PDF has {pageCount} pages, maximum allowed is {options.MaxPages}.");

            // 4. Create book version subfolder (bb0, bb1, ...)
            var bookVersionFolder = AdvanceBookVersion(clientFolder);
            // bookPath is the renamed folder of the previous version, or a not-yet-created bb0.
            // Later steps write over its existing files.
            var bookPath = Path.Combine(clientFolder, bookVersionFolder);

            // 5. Copy template structure (XML, CSS, JS, image folders)
            if (!string.IsNullOrEmpty(templatePath) && Directory.Exists(templatePath))
            {
                // The template is optional. Without it, the pages, xml and JSON outputs are still
                // created by the steps below, but books.xml is never written.
                CopyTemplate(templatePath, bookPath, options.BookNumber);
            }

            // 6. Create pages folder
            // e.g. pages, pages2, i.e., pages + (bookNumber <= 1 ? "" : bookNumber.ToString())
            var pagesSuffix = options.BookNumber <= 1 ? "" : options.BookNumber.ToString();
            // BookNumber 1, 0 or any negative number gives "pages". BookNumber 3 gives "pages3".
            // The same suffix is used in the relative paths and the book XML.
            var pagesDir = Path.Combine(bookPath, "pages" + pagesSuffix);
            var thumbsDir = Path.Combine(pagesDir, "thumbs");
            Directory.CreateDirectory(pagesDir);
            // thumbs lives inside the pages folder, so both images of a page share a file name.
            Directory.CreateDirectory(thumbsDir);

            // 7. Get first page size for the final setup
            int firstPageWidth, firstPageHeight;
            // Only the first page's size, in pixels at the chosen scale, becomes the book's page
            // size in the result and the configuration XML. Each page's own size is recorded
            // separately in result.Pages.
            using (var firstPageReader = docReader.GetPageReader(0))
            {
                firstPageWidth = firstPageReader.GetPageWidth();
                firstPageHeight = firstPageReader.GetPageHeight();
            }

            // The result is created before rendering so the loop can append one FlipbookPageInfo
            // per page. OutputPath is the absolute bookPath, while the page paths are relative to
            // it.
            var result = new FlipbookResult
            {
                Success = true,
                OutputPath = bookPath, // full target path for viewer
                BookVersionFolder = bookVersionFolder,
                TotalPages = pageCount,
                PageWidth = firstPageWidth,
                PageHeight = firstPageHeight,
            };

            _logger.LogInformation(
                "Converting {PageCount} PDF pages to flipbook for client {ClientId}",
                pageCount, clientId);

            // 8. Render each page to PNG and generate thumbnail + text extraction
            var textPages = new List<JsonPageData>();
            for (int i = 0; i < pageCount; i++)
            {
                // Cancellation is checked once per page. The thrown exception is caught below and
                // turned into a "cancelled" result, and pages rendered so far stay on disk.
                cancellationToken.ThrowIfCancellationRequested();

                // File names are 1-based: page index 0 is written as "1.png" in both the pages and
                // thumbs folders.
                int pageNumber = i + 1;
                var pageImageName = $"{pageNumber}.png";
                var pageImagePath = Path.Combine(pagesDir, pageImageName);
                var thumbImagePath = Path.Combine(thumbsDir, pageImageName);

                // Render page to a bitmap on a white background
                using (var pageBitmap = RenderPageToBitmap(docReader, i))
                {
                    // Save page image
                    SaveAsPng(pageBitmap, pageImagePath);

                    // Generate thumbnail
                    using (var thumbBitmap = CreateThumbnail(pageBitmap, options.ThumbnailWidth, options.ThumbnailHeight))
                    {
                        // The thumbnail is scaled from the already rendered page bitmap, so the
                        // PDF is not rendered a second time.
                        SaveAsPng(thumbBitmap, thumbImagePath);
                    }

                    // Extract text for interactive text layer
                    var pageData = ExtractPageText(docReader, i, pageCount);
                    // textPages is kept in page order. GenerateJsonFile writes the whole list as
                    // one array after the loop.
                    textPages.Add(pageData);

                    // These paths are relative to bookPath and built with the OS separator.
                    // AppendPageItem turns backslashes into forward slashes when they go into the
                    // XML.
                    result.Pages.Add(new FlipbookPageInfo
                    {
                        PageNumber = pageNumber, // Keep 1-based indexing
                        ImagePath = Path.Combine($"pages{pagesSuffix}", pageImageName),
                        ThumbnailPath = Path.Combine($"pages{pagesSuffix}", "thumbs", pageImageName),
                        PageWidth = pageBitmap.Width,
                        PageHeight = pageBitmap.Height,
                    });

                    _logger.LogDebug(
                        "Rendered page {PageNumber}/{TotalPages}",
                        pageNumber, pageCount);
                }
            }

            // 9. Generate text layer JSON (single JS file array of objects)
            GenerateJsonFile(pagesDir, textPages);

            // 10. Copy covers directly into pages folder
            CopyCovers(options, pagesDir, thumbsDir);

            // 11. Copy blank page directly into pages folder
            CopyBlankPage(pagesDir, thumbsDir);

            // 12. Generate book XML catalog
            GenerateBookXml(bookPath, pagesSuffix, result, options);

            // 13. Generate configuration XML
            GenerateConfigurationXml(bookPath, result, options);

            // 14. Update books.xml
            UpdateBooksXml(bookPath, options.BookNumber);

            // These relative paths name the same files that GenerateBookXml and
            // GenerateConfigurationXml write under bookPath.
            result.BookXmlPath = Path.Combine("xml", $"book{options.BookNumber}.xml");
            result.ConfigurationXmlPath = Path.Combine("xml", $"configuration_book{options.BookNumber}.xml");

            _logger.LogInformation(
                "Flipbook generated successfully at {OutputPath} with {TotalPages} pages",
                result.OutputPath, result.TotalPages);

            return result;
        }
        catch (OperationCanceledException)
        {
            // Cancellation is returned without logging, unlike the general error path below.
            return FlipbookResult.Fail("Operation was cancelled.");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error converting PDF to flipbook for client {ClientId}", clientId);
            // The exception text is passed back to the caller in the failure message, and the full
            // exception goes to the log.
            return FlipbookResult.Fail($"Conversion error: {ex.Message}");
        }
    }

    /// <inheritdoc />
    public int GetPageCount(Stream pdfStream)
    {
        // Docnet requires Scale > 0, use minimal scale
        using var ms = new MemoryStream();
        // The whole PDF is buffered in memory because the reader is created from a byte array.
        // Only a seekable stream is moved back to where it was; a non-seekable stream is left
        // consumed.
        long originalPos = pdfStream.CanSeek ? pdfStream.Position : -1;
        pdfStream.CopyTo(ms);
        if (pdfStream.CanSeek && originalPos >= 0)
            pdfStream.Position = originalPos;

        // The scale of 1.0 does not affect the page count; it is only there because the reader
        // needs a dimensions argument.
        using var docReader = DocLib.Instance.GetDocReader(ms.ToArray(), new PageDimensions(1.0));
        return docReader.GetPageCount();
    }

    /// <inheritdoc />
    public string? GetCurrentBookVersion(string baseOutputPath, Guid clientId)
    {
        // Returns null when the client has no folder yet, and also when the folder holds no
        // directory starting with "bb".
        var clientFolder = Path.Combine(baseOutputPath, clientId.ToString());
        if (!Directory.Exists(clientFolder)) return null;

        // Find the most recent bbN folder
        var bookVersions = new DirectoryInfo(clientFolder).GetDirectories("bb*");
        // The latest version is picked by folder creation time, not by the number in its name.
        // This is the same rule AdvanceBookVersion uses.
        var latest = bookVersions.OrderByDescending(d => d.CreationTimeUtc).FirstOrDefault();
        return latest?.Name;
    }

    /// <summary>
    /// Determines the next book version folder (bb0, bb1, bb2, ...) and moves the latest version into it.
    /// </summary>
    private string AdvanceBookVersion(string clientFolder)
    {
        // Any directory whose name starts with "bb" is a candidate. The newest one by creation
        // time is treated as the current version.
        var currentVersion = new DirectoryInfo(clientFolder).GetDirectories("bb*")
            .OrderByDescending(d => d.CreationTimeUtc)
            .FirstOrDefault();

        // On the first conversion "bb0" is returned without being created. The template copy or
        // the pages-folder step creates it later.
        if (currentVersion == null)
            return "bb0";

        int currentNum = 0;
        // The number after "bb" is parsed: "bb4" gives 4 and a next folder of "bb5". A name such
        // as "bbx" fails to parse, counts as 0 and gives "bb1".
        if (currentVersion.Name.StartsWith("bb") &&
            int.TryParse(currentVersion.Name[2..], out var num))
        {
            currentNum = num;
        }

        var nextFolder = $"bb{currentNum + 1}";
        var nextPath = Path.Combine(clientFolder, nextFolder);

        // Rename old folder instead of cloning to save space
        try
        {
            // A successful rename leaves no folder at the old name. The new version is then
            // written into the renamed folder over the previous version's files.
            Directory.Move(currentVersion.FullName, nextPath);
        }
        catch
        {
            // Fallback copy and purge
            CopyDirectoryRecursive(currentVersion.FullName, nextPath);
            // When the rename fails, the old folder is copied and merged into nextPath. The
            // cleanup then keeps only nextFolder and the newest other bb folder.
            CleanOldVersions(clientFolder, nextFolder);
        }

        return nextFolder;
    }

    /// <summary>
    /// Skips keepFolder, orders the remaining bb folders newest first by creation time, and deletes
    /// all but the first. For example, with bb0, bb1 and bb2 (bb2 newest) and keep bb3, bb0 and bb1
    /// are deleted.
    /// </summary>
    private static void CleanOldVersions(string clientFolder, string keepFolder)
    {
        var versionFolders = new DirectoryInfo(clientFolder).GetDirectories("bb*")
            .Where(d => d.Name != keepFolder)
            .OrderByDescending(d => d.CreationTimeUtc);

        foreach (var d in versionFolders.Skip(1))
        {
            // A folder that cannot be deleted is ignored, so cleanup never fails the conversion.
            try { d.Delete(true); } catch { }
        }
    }

    // ---------------------------------------------------------------
    // Template copying
    // ---------------------------------------------------------------

    private void CopyTemplate(string templatePath, string bookPath, int bookNumber)
    {
        // Copy necessary files from template to book version folder
        var filesToCopy = new[] { "xml", "css", "js", "img", "book_image", "asset_lightbox" };

        // 1. Copy root HTML documents for standalone fallback viewing
        var files = Directory.GetFiles(templatePath);
        // Every file at the top level of the template is copied, overwriting files of the same
        // name from the previous version.
        foreach (var f in files)
        {
            var destFile = Path.Combine(bookPath, Path.GetFileName(f));
            CopyFileOverwrite(f, destFile);
        }

        // 2. Copy directories
        foreach (var folder in filesToCopy)
        {
            // Only the six listed folders are copied, each with all of its subfolders. A listed
            // folder that is missing from the template is skipped.
            var srcFolder = Path.Combine(templatePath, folder);
            if (Directory.Exists(srcFolder))
            {
                // Copy everything
                CopyDirectoryRecursive(srcFolder, Path.Combine(bookPath, folder));
            }
        }

        // Fix book number for configuration XML
        var configPath = Path.Combine(bookPath, "xml", "configuration_book1.xml");
        // Books numbered above 1 get their configuration seeded from configuration_book1.xml. An
        // existing file is never replaced, so settings from earlier runs survive.
        // GenerateConfigurationXml then updates this copy in place.
        if (bookNumber > 1 && File.Exists(configPath))
        {
            var destConfig = Path.Combine(bookPath, "xml", $"configuration_book{bookNumber}.xml");
            if (!File.Exists(destConfig)) File.Copy(configPath, destConfig, true);
        }
    }

    // ---------------------------------------------------------------
    // Image rendering and saving
    // ---------------------------------------------------------------

    /// <summary>
    /// Renders a PDF page to an SKBitmap using Docnet.Core (PDFium),
    /// compositing transparent areas onto a white background.
    /// </summary>
    private static SKBitmap RenderPageToBitmap(IDocReader docReader, int pageIndex)
    {
        // GetImage returns raw BGRA bytes, four per pixel with no row padding. Width and height
        // come from the same reader, so they match that buffer.
        using var pageReader = docReader.GetPageReader(pageIndex);
        byte[] bgraData = pageReader.GetImage(); // BGRA format
        int pageWidth = pageReader.GetPageWidth();
        int pageHeight = pageReader.GetPageHeight();

        // Blend every non-opaque pixel onto white and make it fully opaque
        for (int p = 3; p < bgraData.Length; p += 4)
        {
            // The loop starts at index 3 and steps by 4, so p always points at a pixel's alpha
            // byte. Blue, green and red sit at p-3, p-2 and p-1.
            byte alpha = bgraData[p];
            if (alpha == 255) continue;

            // A fully transparent pixel is forced to white whatever its colour bytes hold.
            if (alpha == 0)
            {
                // Fully transparent: pure white
                bgraData[p - 3] = 255;
                bgraData[p - 2] = 255;
                bgraData[p - 1] = 255;
            }
            else
            {
                // Each channel gets 255 minus alpha added to it, capped at 255. For example, a
                // black pixel with alpha 128 becomes 0 + 127 = 127 in each channel, a mid grey.
                int whiteAmount = 255 - alpha;
                bgraData[p - 3] = (byte)Math.Min(255, bgraData[p - 3] + whiteAmount);
                bgraData[p - 2] = (byte)Math.Min(255, bgraData[p - 2] + whiteAmount);
                bgraData[p - 1] = (byte)Math.Min(255, bgraData[p - 1] + whiteAmount);
            }
            // Every pixel ends with alpha 255, which matches the Opaque alpha type declared for
            // the bitmap below.
            bgraData[p] = 255;
        }

        // Bgra8888 has the same byte order as the Docnet buffer, so the bytes can be copied into
        // the bitmap unchanged.
        var info = new SKImageInfo(pageWidth, pageHeight, SKColorType.Bgra8888, SKAlphaType.Opaque);
        var bitmap = new SKBitmap(info);
        
        nint pixels = bitmap.GetPixels();
        // The copy writes the array straight into the bitmap's pixel memory in one block, one row
        // after another. This matches the buffer layout only because both use four bytes per pixel
        // with no padding.
        System.Runtime.InteropServices.Marshal.Copy(bgraData, 0, pixels, bgraData.Length);
        // NotifyPixelsChanged tells Skia that the pixels were changed directly in memory. The
        // caller owns the returned bitmap and disposes it.
        bitmap.NotifyPixelsChanged();

        return bitmap;
    }

    private static void SaveAsJpeg(SKBitmap bitmap, string path, int quality)
    {
        using var image = SKImage.FromBitmap(bitmap);
        using var data = image.Encode(SKEncodedImageFormat.Jpeg, quality);
        using var stream = File.Create(path);
        data.SaveTo(stream);
    }

    private static void SaveAsPng(SKBitmap bitmap, string path)
    {
        using var image = SKImage.FromBitmap(bitmap);
        // File.Create below truncates any existing file, so re-rendering a page replaces the older
        // image.
        using var data = image.Encode(SKEncodedImageFormat.Png, 100);
        using var stream = File.Create(path);
        data.SaveTo(stream);
    }

    private static SKBitmap CreateThumbnail(SKBitmap source, int maxWidth, int maxHeight)
    {
        // The smaller of the two ratios makes the image fit inside the box with its aspect ratio
        // kept. For example, a 1200×1600 page in a 200×200 box gives ratios 0.167 and 0.125, so it
        // becomes 150×200. A source smaller than the box is enlarged.
        float scale = Math.Min((float)maxWidth / source.Width, (float)maxHeight / source.Height);
        int newWidth = (int)(source.Width * scale);
        int newHeight = (int)(source.Height * scale);

        // The int casts above truncate the size. The whole source is then drawn into the full
        // thumbnail area with Mitchell cubic resampling, and the caller disposes the thumbnail.
        var thumb = new SKBitmap(newWidth, newHeight, false);
        using (var canvas = new SKCanvas(thumb))
        using (var paint = new SKPaint { IsAntialias = true })
        using (var image = SKImage.FromBitmap(source))
        {
            canvas.DrawImage(image, new SKRect(0, 0, newWidth, newHeight), new SKSamplingOptions(SKCubicResampler.Mitchell), paint);
        }

        return thumb;
    }

    // ---------------------------------------------------------------
    // Cover handling
    // ---------------------------------------------------------------

    private static void CopyCovers(FlipbookOptions options, string pagesDir, string thumbsDir)
    {
        // Covers are handled only when IncludeCovers is set. A cover path that is empty or points
        // to a missing file is silently skipped.
        if (!options.IncludeCovers) return;

        if (!string.IsNullOrEmpty(options.FrontCoverImagePath) && File.Exists(options.FrontCoverImagePath))
        {
            // The front cover file is copied byte for byte as 0.png with no format conversion. It
            // is decoded only to build the thumbnail.
            File.Copy(options.FrontCoverImagePath, Path.Combine(pagesDir, "0.png"), true);
            using var frontBitmap = SKBitmap.Decode(options.FrontCoverImagePath);
            // Decode returns null for unreadable images. In that case the page copy exists but no
            // thumbnail is written.
            if (frontBitmap != null)
            {
                using var frontThumb = CreateThumbnail(frontBitmap, options.ThumbnailWidth, options.ThumbnailHeight);
                SaveAsPng(frontThumb, Path.Combine(thumbsDir, "0.png"));
            }
        }

        if (!string.IsNullOrEmpty(options.BackCoverImagePath) && File.Exists(options.BackCoverImagePath))
        {
            // The back cover follows the same steps as the front cover, stored as lastpage.png.
            File.Copy(options.BackCoverImagePath, Path.Combine(pagesDir, "lastpage.png"), true);
            using var backBitmap = SKBitmap.Decode(options.BackCoverImagePath);
            if (backBitmap != null)
            {
                using var backThumb = CreateThumbnail(backBitmap, options.ThumbnailWidth, options.ThumbnailHeight);
                SaveAsPng(backThumb, Path.Combine(thumbsDir, "lastpage.png"));
            }
        }
    }

    private static void CopyBlankPage(string pagesDir, string thumbsDir)
    {
        var blankPagePath = Path.Combine(pagesDir, "blank.png");
        // The blank page is created only if missing, so a version folder carried over from an
        // earlier run keeps its existing blank.png. Its size is fixed at 600×800 and does not
        // follow the PDF's page size.
        if (!File.Exists(blankPagePath))
        {
            using var blankBitmap = new SKBitmap(600, 800, false);
            using var canvas = new SKCanvas(blankBitmap);
            canvas.Clear(SKColors.White);
            SaveAsPng(blankBitmap, blankPagePath);
        }

        var blankThumbPath = Path.Combine(thumbsDir, "blank.png");
        if (!File.Exists(blankThumbPath))
        {
            // The blank thumbnail also has a fixed size, 175×227, and does not depend on the
            // configured thumbnail size.
            using var blankThumb = new SKBitmap(175, 227, false);
            using var canvas = new SKCanvas(blankThumb);
            canvas.Clear(SKColors.White);
            SaveAsPng(blankThumb, blankThumbPath);
        }
    }

    // ---------------------------------------------------------------
    // XML generation
    // ---------------------------------------------------------------

    private static void GenerateBookXml(string bookPath, string pagesSuffix, FlipbookResult result, FlipbookOptions options)
    {
        var xmlDir = Path.Combine(bookPath, "xml");
        // The xml folder is created here because no template may have been copied. The book file
        // for this number is rewritten on each run.
        Directory.CreateDirectory(xmlDir);
        var bookXmlPath = Path.Combine(xmlDir, $"book{options.BookNumber}.xml");

        var doc = new XmlDocument();
        doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));

        var root = doc.CreateElement("pages");
        // url_config links the page list to the configuration file that GenerateConfigurationXml
        // writes for the same book number.
        root.SetAttribute("url_config", $"xml/configuration_book{options.BookNumber}.xml");
        doc.AppendChild(root);

        // Cover page
        if (options.IncludeCovers)
        {
            // The front cover entry comes first. It is listed whenever covers are enabled, whether
            // or not 0.png was actually copied.
            AppendPageItem(doc, root, $"pages{pagesSuffix}/0.png", isNumberVisible: false);
        }

        // Content pages
        foreach (var page in result.Pages)
        {
            AppendPageItem(doc, root, page.ImagePath, isNumberVisible: true);
        }

        // Total content pages + covers (if included)
        int totalContentPages = result.Pages.Count + (options.IncludeCovers ? 2 : 0);
        // Covers count as two pages. For example, 4 pages with covers gives 6, which is even, so a
        // blank goes before the back cover; 5 pages with covers gives 7, so no blank is added; 4
        // pages without covers gets a blank at the end.
        if (totalContentPages % 2 == 0)
        {
            // Add blank page for the two-page spread layout
            AppendPageItem(doc, root, $"pages{pagesSuffix}/blank.png", isNumberVisible: false);
        }

        // Back cover
        if (options.IncludeCovers)
        {
            AppendPageItem(doc, root, $"pages{pagesSuffix}/lastpage.png", isNumberVisible: false);
        }

        doc.Save(bookXmlPath);
    }

    private static void AppendPageItem(XmlDocument doc, XmlElement parent, string thumbPath, bool isNumberVisible = true)
    {
        // The "thumb" attribute receives the full page image path that callers pass, such as
        // pages/1.png, and not the path in the thumbs folder.
        var item = doc.CreateElement("item");
        item.SetAttribute("chapter_id", "1");
        // Path.Combine may produce backslashes, so they are replaced to keep the XML path
        // URL-style on every OS.
        item.SetAttribute("thumb", thumbPath.Replace('\\', '/'));
        item.SetAttribute("titlePage", "");
        item.SetAttribute("smoothing", "false");
        item.SetAttribute("colorBackground", "");
        item.SetAttribute("visibleShadow", "true");
        item.SetAttribute("visibleNumber", isNumberVisible ? "true" : "false");
        parent.AppendChild(item);
    }

    /// <summary>
    /// Generates configuration XML, preserving existing settings (ads, UI, design).
    /// Only updates page dimensions and cover setting from the rendered PDF.
    /// </summary>
    private static void GenerateConfigurationXml(string bookPath, FlipbookResult result, FlipbookOptions options)
    {
        var xmlDir = Path.Combine(bookPath, "xml");
        var configPath = Path.Combine(xmlDir, $"configuration_book{options.BookNumber}.xml");

        // An existing file, from the template or an earlier run, is edited in place. Only the
        // three nodes below are changed, and a node that is missing is not added.
        if (File.Exists(configPath))
        {
            // Preserve existing configuration (ads, UI, design...) but update page dimensions
            var doc = new XmlDocument();
            doc.Load(configPath);

            // The XPath is relative to the document node, so the root element must be named "data"
            // for any of these lookups to succeed.
            var pageWidthNode = doc.SelectSingleNode("data/PAGE_WIDTH");
            if (pageWidthNode != null) pageWidthNode.InnerText = result.PageWidth.ToString("F0");

            var pageHeightNode = doc.SelectSingleNode("data/PAGE_HEIGHT");
            if (pageHeightNode != null) pageHeightNode.InnerText = result.PageHeight.ToString("F0");

            var noCoverNode = doc.SelectSingleNode("data/NOCOVER");
            // NOCOVER is the inverse of IncludeCovers: covers enabled gives "false".
            if (noCoverNode != null) noCoverNode.InnerText = options.IncludeCovers ? "false" : "true";

            doc.Save(configPath);
            return;
        }

        // Ensure XML directory exists before writing
        Directory.CreateDirectory(xmlDir);

        // No existing config - generate a new one with defaults
        var config = new XmlDocument();
        // A new file is written only when none existed. It gets the defaults below, and later runs
        // only update the page size and cover setting.
        config.AppendChild(config.CreateXmlDeclaration("1.0", null, null));

        var data = config.CreateElement("data");
        config.AppendChild(data);

        AppendElement(config, data, "PAGE_WIDTH", result.PageWidth.ToString("F0"));
        AppendElement(config, data, "PAGE_HEIGHT", result.PageHeight.ToString("F0"));
        AppendElement(config, data, "NOCOVER", options.IncludeCovers ? "false" : "true");
        AppendElement(config, data, "LOAD_ALL_PAGES", "false");
        AppendElement(config, data, "SUPPORT_KEYBOARD", "true");
        AppendElement(config, data, "TITLE_BOOK_IN_BROWSER", "Flipbook - Page ");
        AppendElement(config, data, "BUTTON_BROWSER_ENABLED", "true");
        AppendElement(config, data, "START_FIRST_PAGE", "1");
        AppendElement(config, data, "REVERSE_BOOK", "false");
        AppendElement(config, data, "STYLE_SHEET", "css/book_styles.css");
        AppendElement(config, data, "LOGO_PATH", "book_image/logo.png");
        AppendElement(config, data, "BACKGROUND_BOOK", "book_image/background_book.png");
        // These values are stored as literal text. This code does not evaluate them.
        AppendElement(config, data, "STAGE_WIDTH", "Stage.width");
        AppendElement(config, data, "STAGE_HEIGHT", "Stage.height");
        AppendElement(config, data, "ARROW_VISIBLE", "true");
        AppendElement(config, data, "COLOR_BACKGROUND", "0xFFFFFF");

        config.Save(configPath);
    }

    /// <summary>
    /// Registers the book in the books.xml catalog file of the book's xml folder.
    /// </summary>
    private static void UpdateBooksXml(string bookPath, int bookNumber)
    {
        // books.xml is in the book's xml/ folder (copied from the template)
        var xmlDir = Path.Combine(bookPath, "xml");
        var booksXmlPath = Path.Combine(xmlDir, "books.xml");

        // The catalog entry is added only when books.xml already exists. Without a template, this
        // step does nothing.
        if (!File.Exists(booksXmlPath))
        {
            // Don't create from scratch - the template already has it
            return;
        }

        var doc = new XmlDocument();
        doc.Load(booksXmlPath);

        // "//books" matches the first books element at any depth in the file.
        var booksRoot = doc.SelectSingleNode("//books");
        if (booksRoot == null) return;

        var bookTitle = $"Katalog {bookNumber}";
        foreach (XmlNode child in booksRoot.ChildNodes)
        {
            // A book counts as registered when an entry's title exactly equals "Katalog N".
            // Non-element children have null Attributes, which the ?. chain skips.
            if (child.Attributes?["title"]?.Value == bookTitle) return; // Already registered
        }

        var newEntry = doc.CreateElement("item");
        newEntry.SetAttribute("title", bookTitle);
        // The entry's thumbnail is expected as a JPEG under book_image. This code never writes
        // that file.
        newEntry.SetAttribute("thumb", $"book_image/{bookNumber}.jpg");
        newEntry.SetAttribute("book", $"xml/book{bookNumber}.xml");
        newEntry.SetAttribute("tool_tip", bookTitle);

        bool insertedSorted = false;
        foreach (XmlNode childNode in booksRoot.ChildNodes)
        {
            var titleAttr = childNode.Attributes?["title"]?.Value;
            if (titleAttr != null && titleAttr.StartsWith("Katalog "))
            {
                // The 8-character "Katalog " prefix is skipped and the rest parsed. For example,
                // adding book 2 to entries Katalog 1 and Katalog 3 inserts it before Katalog 3.
                // Titles with a non-numeric suffix are passed over.
                if (int.TryParse(titleAttr[8..], out var existingBookNum) && existingBookNum > bookNumber)
                {
                    booksRoot.InsertBefore(newEntry, childNode);
                    insertedSorted = true;
                    break;
                }
            }
        }

        if (!insertedSorted)
        {
            // When no entry has a higher number, the new entry is appended after every existing
            // child.
            booksRoot.AppendChild(newEntry);
        }

        doc.Save(booksXmlPath);
    }

    private static void AppendElement(XmlDocument doc, XmlElement parent, string name, string value)
    {
        var el = doc.CreateElement(name);
        el.InnerText = value;
        parent.AppendChild(el);
    }

    // ---------------------------------------------------------------
    // JSON text extraction for text layers
    // ---------------------------------------------------------------
    
    private class JsonPageData
    {
        /// <summary>
        /// The lower-case property names are kept so the default System.Text.Json serializer emits
        /// exactly these keys.
        /// </summary>
        public int number { get; set; }
        public int pages { get; set; }
        public int height { get; set; }
        public int width { get; set; }
        /// <summary>
        /// Each page has its own font list. The "fontspec" value of an entry equals its index in
        /// this list.
        /// </summary>
        public List<JsonFontSpec> fonts { get; set; } = new List<JsonFontSpec>();
        /// <summary>
        /// Each entry is an array of y, x, width, height, font index and text, in the order built
        /// in ExtractPageText.
        /// </summary>
        public List<object[]> text { get; set; } = new List<object[]>();
    }

    private class JsonFontSpec
    {
        /// <summary>
        /// Only fontspec and size are set per font. Family and colour always keep these defaults.
        /// </summary>
        public string fontspec { get; set; } = "";
        public string size { get; set; } = "";
        public string family { get; set; } = "Times";
        public string color { get; set; } = "#000000";
    }

    private static JsonPageData ExtractPageText(IDocReader docReader, int pageIndex, int totalPages)
    {
        // A second page reader is opened for the same page, at the document scale, so the text
        // coordinates line up with the rendered PNG's pixels.
        using var pageReader = docReader.GetPageReader(pageIndex);
        int w = pageReader.GetPageWidth();
        int h = pageReader.GetPageHeight();
        var data = new JsonPageData
        {
            number = pageIndex + 1,
            pages = totalPages,
            height = h,
            width = w
        };

        // Extract all individual characters with coordinates and font sizes
        IEnumerable<Character>? charsEnum;
        // If character extraction fails, the page still appears in the JSON with its size but no
        // text, and the conversion continues.
        try { charsEnum = pageReader.GetCharacters(); }
        catch { return data; }

        var characters = charsEnum != null ? charsEnum.ToList() : null;
        if (characters == null || characters.Count == 0) return data;

        // Group characters into words and lines based on their coordinates
        var fontSizeMap = new Dictionary<int, int>(); // maps rounded font size to font spec index in fonts list
        // fontSizeMap is created fresh for each page, so font indices restart at 0 on every page.
        var runs = GroupCharactersIntoRuns(characters, fontSizeMap, data.fonts);

        foreach (var run in runs)
        {
            // Each run becomes a plain object array, which serializes as a JSON array in this
            // fixed order.
            data.text.Add(new object[]
            {
                run.Y,
                run.X,
                run.Width,
                run.Height,
                run.FontSpecIndex,
                run.Text
            });
        }

        return data;
    }

    private class TextRun
    {
        /// <summary>
        /// All values are pixel coordinates of the character boxes at the render scale. Y and X
        /// come from the run's first character.
        /// </summary>
        public int Y { get; set; }
        public int X { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int FontSpecIndex { get; set; }
        public string Text { get; set; } = "";
    }

    private static List<TextRun> GroupCharactersIntoRuns(List<Character> characters, Dictionary<int, int> fontSizeMap, List<JsonFontSpec> fonts)
    {
        var runs = new List<TextRun>();
        // NUL, CR and LF are dropped below, but spaces are kept. Characters are sorted by top then
        // left, and SortIntoReadingOrder then regroups them into lines ordered left to right.
        if (characters.Count == 0) return runs;

        // Filter out control characters, group them into lines by Y, then order each line by X ascending
        var validChars = SortIntoReadingOrder(characters
            .Where(c => c.Char != '\0' && c.Char != '\r' && c.Char != '\n')
            .OrderBy(c => c.Box.Top)
            .ThenBy(c => c.Box.Left)
            .ToList());

        TextRun? currentRun = null;

        foreach (var ch in validChars)
        {
            // Get or add the FontSize spec (rounded to nearest point to group fonts)
            int roundedSize = (int)Math.Round(ch.FontSize);
            // Sizes are rounded to whole points before lookup, so 11.6 and 12.4 share one entry
            // for size 12. A new size gets the next index in the order it is first seen.
            if (!fontSizeMap.TryGetValue(roundedSize, out int fontIdx))
            {
                fontIdx = fonts.Count;
                fontSizeMap[roundedSize] = fontIdx;
                fonts.Add(new JsonFontSpec
                {
                    fontspec = fontIdx.ToString(),
                    size = roundedSize.ToString()
                });
            }

            // Handle ligatures (such as 'ﬁ', convert to separate letters 'f' and 'i')
            string charStr = NormalizeLigature(ch.Char);
            
            // Heights and widths are at least 1, so the thresholds below are never zero. Abs
            // covers boxes whose bottom is above their top.
            int chY = ch.Box.Top;
            int chX = ch.Box.Left;
            int chH = Math.Max(1, Math.Abs(ch.Box.Bottom - ch.Box.Top));
            int chW = Math.Max(1, Math.Abs(ch.Box.Right - ch.Box.Left));

            // A character is on the same line when its top is less than half its height away from
            // the run's top. For height 20, tops must be within 9 pixels.
            bool sameLine = currentRun != null && Math.Abs(chY - currentRun.Y) < chH * 0.5;
            // To join the run, the character must also share its rounded font size and start no
            // further than half a height past the run's right edge. For example, with run X=100,
            // Width=50 and height 20, chX must be at most 160.
            bool sameFontGroup = sameLine && fontIdx == currentRun!.FontSpecIndex
                && chX <= currentRun.X + currentRun.Width + chH * 0.5;

            if (sameFontGroup)
            {
                // Determine horizontal gap between this char and the end of the current run
                int rightEdge = currentRun!.X + currentRun.Width;
                int gap = chX - rightEdge;
                // The space threshold is a fifth of the height, but at least 2. For height 20 it
                // is 4, so gaps of 5 to 10 pixels add a space, while larger gaps start a new run.
                // A space character never gets an extra space.
                int spaceThreshold = Math.Max(2, chH / 5);

                if (gap > spaceThreshold)
                {
                    if (ch.Char != ' ')
                    {
                        currentRun.Text += " "; // Insert a space for a visible gap between characters
                    }
                }

                // Append character text
                currentRun.Text += charStr;
                
                // Extend run bounding box width
                currentRun.Width = Math.Max(currentRun.Width, ch.Box.Right - currentRun.X);
                // Keep tallest height
                if (chH > currentRun.Height) currentRun.Height = chH;
            }
            else
            {
                // Start a new text run
                if (currentRun != null)
                {
                    // A run ends when the line, the font size or the distance changes. The
                    // finished run is stored before the new one replaces it.
                    runs.Add(currentRun);
                }

                currentRun = new TextRun
                {
                    Y = chY,
                    X = chX,
                    Width = chW,
                    Height = chH,
                    FontSpecIndex = fontIdx,
                    Text = charStr
                };
            }
        }

        // Add the final run
        if (currentRun != null)
        {
            runs.Add(currentRun);
        }

        return runs;
    }

    private static List<Character> SortIntoReadingOrder(List<Character> sortedByTop)
    {
        // The input must already be sorted by top. A line grows until a character's upper-quarter
        // point falls below the lowest bottom seen in that line.
        var ordered = new List<Character>();
        var line = new List<Character>();
        int lineBottom = 0;
        foreach (var c in sortedByTop)
        {
            // For example, if a line's lowest bottom is 120, a character from 125 to 145 has 130
            // and starts a new line, while one from 110 to 130 has 115, joins the line and raises
            // the bottom to 130.
            double upperQuarter = (3 * c.Box.Top + c.Box.Bottom) / 4.0;
            if (line.Count > 0 && upperQuarter > lineBottom)
            {
                ordered.AddRange(line.OrderBy(x => x.Box.Left));
                line.Clear();
            }
            // Max guards against inverted boxes. lineBottom resets to this character's bottom
            // whenever it opens a new line.
            int bottom = Math.Max(c.Box.Top, c.Box.Bottom);
            lineBottom = line.Count == 0 ? bottom : Math.Max(lineBottom, bottom);
            line.Add(c);
        }
        // The last line never meets a following character, so it is flushed here after the loop.
        ordered.AddRange(line.OrderBy(x => x.Box.Left));
        return ordered;
    }

    private static string NormalizeLigature(char c)
    {
        // Typographic ligature characters are spelled out as separate letters so the text layer
        // holds plain letters. Every other character passes through unchanged.
        return c switch
        {
            'ﬀ' => "ff",
            'ﬁ' => "fi",
            'ﬂ' => "fl",
            'ﬃ' => "ffi",
            'ﬄ' => "ffl",
            'ﬅ' => "st",
            'ﬆ' => "st",
            _ => c.ToString()
        };
    }

    /// <summary>
    /// Generates a single JSON file containing all rendered pages' text extraction data.
    /// </summary>
    private static void GenerateJsonFile(string pagesDir, List<JsonPageData> pages)
    {
        // Despite the .js extension, the file holds only a plain JSON array, one object per page
        // in page order.
        var jsonPath = Path.Combine(pagesDir, "jsonfile.js");
        var json = System.Text.Json.JsonSerializer.Serialize(pages, new System.Text.Json.JsonSerializerOptions
        {
            WriteIndented = false
        });
        // Passing Encoding.UTF8 makes File.WriteAllText write a byte order mark before the JSON.
        File.WriteAllText(jsonPath, json, System.Text.Encoding.UTF8);
    }

    // ---------------------------------------------------------------
    // Utility methods
    // ---------------------------------------------------------------
    
    private static void CopyDirectoryRecursive(string sourceDir, string destDir)
    {
        // Copying merges into an existing destination: files with the same name are overwritten
        // and extra files stay.
        Directory.CreateDirectory(destDir);

        foreach (var file in Directory.GetFiles(sourceDir))
        {
            CopyFileOverwrite(file, Path.Combine(destDir, Path.GetFileName(file)));
        }

        foreach (var dir in Directory.GetDirectories(sourceDir))
        {
            CopyDirectoryRecursive(dir, Path.Combine(destDir, Path.GetFileName(dir)));
        }
    }

    private static void CopyFileOverwrite(string source, string dest)
    {
        // The parent folder is created first, so a copy never fails because the destination folder
        // is missing.
        var dir = Path.GetDirectoryName(dest);
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);
        File.Copy(source, dest, true);
    }
}

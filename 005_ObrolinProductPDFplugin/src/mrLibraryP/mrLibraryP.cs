/*
 * Builds A4 PDFs with iTextSharp for a product or a category and returns them as bytes. Both
 * public methods gather a title, introduction lines and items, each item being an optional picture
 * with text lines, and pass them to RenderAsync. RenderAsync writes the title, the introduction
 * and one two-column table row per item, starting a new page after a set number of items. A nested
 * page handler, filled once per document, draws the logo, side image, footer and demo mark as
 * iText ends each page, and the document margins leave room for them.
 */
using System.Net;
using System.Text.RegularExpressions;
using Albelio.Core.Domain.Media;
using Albelio.Services.Catalog;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Web.Factories;
using Albelio.Web.Models.Catalog;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace Albelio.Plugin.Widgets
{
    /// <summary>
    /// The PDF library of the PDF widgets: a product's and a category's PDF (A4) with the logo of the settings at the
    /// top of each page, the side image on page one, four footer columns on each page and the items (a product's
    /// pictures, a category's products) in pages of the set sizes. A document made without a license (demo = 1) is
    /// marked as a test version on each page.
    /// </summary>
    public class mrLibraryP
    {
        /// <summary>
        /// Sizes in PDF points, shared by the margins in RenderAsync and by the page handler's
        /// drawing, so both move together.
        /// </summary>
        private const float LogoHeight = 50, SideImageWidth = 90, FooterHeight = 70, ItemPictureSize = 80;

        private readonly ICategoryService _categoryService;
        private readonly IProductService _productService;
        private readonly IPictureService _pictureService;

        public mrLibraryP(IWebHostEnvironment env, ICategoryService categoryService, IProductService productService,
            IPictureService pictureService, MediaSettings mediaSettings, IHttpContextAccessor httpContextAccessor)
        {
            _categoryService = categoryService;
            _productService = productService;
            _pictureService = pictureService;
        }

        /// <summary>
        /// The product's PDF: its categories, SKU, price and descriptions, then its pictures as the items
        /// </summary>
        public async Task<byte[]> doPDFProduct(HttpRequest request, ProductDetailsModel model, int logoId, string logoPosition,
            int logoAdjustPosition, string footerBody1, string footerBody2, string footerBody3, string footerBody4, int footerMaxWidth,
            int itemsOnPageOne, int topOffsetPageOne, int itemsPerPage, int sideImageId, ILocalizationService localizationService, int demo)
        {
            // A category that is not found gives a null name, which string.Join turns into an
            // empty entry such as "A, , C".
            var categoryNames = new List<string>();
            foreach (var productCategory in await _categoryService.GetProductCategoriesByProductIdAsync(model.Id))
                categoryNames.Add((await _categoryService.GetCategoryByIdAsync(productCategory.CategoryId))?.Name);

            var items = new List<(byte[] Picture, string[] Lines)>();
            foreach (var picture in await _pictureService.GetPicturesByProductIdAsync(model.Id))
                items.Add((await _pictureService.LoadPictureBinaryAsync(picture), new[] { model.Name }));

            // Blank introduction lines are dropped in RenderAsync, so a product with no categories
            // loses only that line.
            return await RenderAsync(model.Name,
                new[] { string.Join(", ", categoryNames), "SKU: " + model.Sku, model.ProductPrice?.Price, model.ShortDescription, PlainText(model.FullDescription) },
                items, logoId, logoPosition, logoAdjustPosition, new[] { footerBody1, footerBody2, footerBody3, footerBody4 }, footerMaxWidth,
                itemsOnPageOne, topOffsetPageOne, itemsPerPage, sideImageId, demo);
        }

        /// <summary>
        /// The category's PDF: its description, then its products (picture, name, SKU, price, short description) as the items
        /// </summary>
        public async Task<byte[]> doPDFCategory(HttpRequest request, CategoryModel model, int logoId, string logoPosition,
            int logoAdjustPosition, string footerBody1, string footerBody2, string footerBody3, string footerBody4, int footerMaxWidth,
            int itemsOnPageOne, int topOffsetPageOne, int itemsPerPage, int sideImageId, ILocalizationService localizationService,
            IProductModelFactory productModelFactory, int demo)
        {
            // Each product is reloaded for its details; its first picture, if any, becomes the
            // item picture, otherwise the cell stays blank.
            var items = new List<(byte[] Picture, string[] Lines)>();
            foreach (var overview in model.CatalogProductsModel.Products)
            {
                var product = await _productService.GetProductByIdAsync(overview.Id);
                var details = await productModelFactory.PrepareProductDetailsModelAsync(product);
                var picture = (await _pictureService.GetPicturesByProductIdAsync(product.Id, 1)).FirstOrDefault();
                items.Add((picture == null ? null : await _pictureService.LoadPictureBinaryAsync(picture),
                    new[] { details.Name, "SKU: " + details.Sku, details.ProductPrice?.Price, details.ShortDescription }));
            }

            return await RenderAsync(model.Name, new[] { PlainText(model.Description) }, items, logoId, logoPosition, logoAdjustPosition,
                new[] { footerBody1, footerBody2, footerBody3, footerBody4 }, footerMaxWidth, itemsOnPageOne, topOffsetPageOne, itemsPerPage,
                sideImageId, demo);
        }

        private async Task<byte[]> RenderAsync(string title, string[] introduction, IList<(byte[] Picture, string[] Lines)> items,
            int logoId, string logoPosition, int logoAdjustPosition, string[] footerBodies, int footerMaxWidth,
            int itemsOnPageOne, int topOffsetPageOne, int itemsPerPage, int sideImageId, int demo)
        {
            // Images are loaded once, and this one handler draws them on every page.
            var page = new PageEventHandler
            {
                Logo = await ImageAsync(logoId),
                LogoPosition = logoPosition,
                LogoAdjustPosition = logoAdjustPosition,
                SideImage = await ImageAsync(sideImageId),
                FooterBodies = footerBodies.Select(PlainText).ToArray(),
                FooterMaxWidth = footerMaxWidth,
                Demo = demo == 1
            };

            using var stream = new MemoryStream();
            // Margins are left, right, top and bottom. The top margin of 46 + 50 = 96 pt clears
            // the logo band, the bottom margin of 70 + 20 = 90 pt is where the footer's top edge
            // sits, and a side image widens the right margin to 136 pt.
            var document = new Document(PageSize.A4, 36, 36 + (page.SideImage != null ? SideImageWidth + 10 : 0), 46 + LogoHeight, FooterHeight + 20);
            var writer = PdfWriter.GetInstance(document, stream);
            writer.PageEvent = page;
            document.Open();

            document.Add(new Paragraph(title, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 18)) { SpacingAfter = 8 });
            foreach (var line in introduction.Where(l => !string.IsNullOrWhiteSpace(l)))
                document.Add(new Paragraph(line, FontFactory.GetFont(FontFactory.HELVETICA, 10)) { SpacingAfter = 4 });

            var onPage = 0;
            // Example: itemsOnPageOne 3, itemsPerPage 5 and 10 items give pages of 3, 5 and 2
            // items; a limit of 0 or less means no limit. The break is checked before an item is
            // added, so exactly 3 items leave no empty page.
            var pageSize = itemsOnPageOne > 0 ? itemsOnPageOne : int.MaxValue;
            if (items.Any() && topOffsetPageOne > 0)
                document.Add(new Paragraph(" ") { SpacingBefore = topOffsetPageOne });
            foreach (var (picture, lines) in items)
            {
                if (onPage == pageSize)
                {
                    document.NewPage();
                    onPage = 0;
                    pageSize = itemsPerPage > 0 ? itemsPerPage : int.MaxValue;
                }
                // Relative widths of 90:400 over the full text width; on A4 without a side image
                // that width is 523 pt, so the picture column is about 96 pt.
                var row = new PdfPTable(new[] { ItemPictureSize + 10, 400f }) { WidthPercentage = 100, SpacingBefore = 6 };
                var image = picture == null ? null : Image.GetInstance(picture);
                image?.ScaleToFit(ItemPictureSize, ItemPictureSize);
                // When there is no picture, a placeholder keeps two cells in the row, so the text
                // stays in the second column.
                row.AddCell(image == null ? new PdfPCell(new Phrase(" ")) { Border = 0 } : new PdfPCell(image) { Border = 0 });
                var text = new PdfPCell { Border = 0 };
                // Numbering follows the removal of blank lines, so the first non-blank line gets
                // bold 12 pt; a blank name passes that style to the SKU line.
                foreach (var (line, i) in lines.Where(l => !string.IsNullOrWhiteSpace(l)).Select((l, i) => (l, i)))
                    text.AddElement(new Paragraph(line, FontFactory.GetFont(i == 0 ? FontFactory.HELVETICA_BOLD : FontFactory.HELVETICA, i == 0 ? 12 : 10)));
                row.AddCell(text);
                document.Add(row);
                onPage++;
            }

            // Close writes the last page and the trailer, so it must come before ToArray.
            document.Close();
            return stream.ToArray();
        }

        /// <summary>
        /// Ids of 0 or less skip the lookup; a missing picture or an empty binary also gives null,
        /// and null images are not drawn.
        /// </summary>
        private async Task<Image> ImageAsync(int pictureId)
        {
            var picture = pictureId > 0 ? await _pictureService.GetPictureByIdAsync(pictureId) : null;
            var binary = picture == null ? null : await _pictureService.LoadPictureBinaryAsync(picture);
            return binary?.Length > 0 ? Image.GetInstance(binary) : null;
        }

        /// <summary>
        /// br tags and closing p tags become line breaks, other tags are removed, entities are
        /// decoded last and the result is trimmed; null gives "". Example:
        /// "&lt;p&gt;A&amp;amp;B&lt;/p&gt;&lt;p&gt;C&lt;/p&gt;" becomes "A&amp;B\nC".
        /// </summary>
        private static string PlainText(string html) =>
            WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html ?? string.Empty, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase), "<[^>]+>", "")).Trim();

        /// <summary>
        /// Draws the logo, the side image (page one), the footer columns and the demo mark of each page
        /// </summary>
        private class PageEventHandler : PdfPageEventHelper
        {
            public Image Logo, SideImage;
            public string LogoPosition;
            public int LogoAdjustPosition, FooterMaxWidth;
            public string[] FooterBodies;
            public bool Demo;

            public override void OnEndPage(PdfWriter writer, Document document)
            {
                var content = writer.DirectContent;
                var page = document.PageSize;
                if (Logo != null)
                {
                    // Fits the logo within half the page width by 50 pt, keeping its proportions:
                    // 400 x 100 becomes 200 x 50.
                    Logo.ScaleToFit(page.Width / 2, LogoHeight);
                    // For a 200 pt logo on A4, center gives 197.5, right gives 359, and anything
                    // else, including null, gives 36; LogoAdjustPosition is then added to
                    // whichever value was chosen.
                    var x = LogoPosition?.ToLowerInvariant() switch
                    {
                        "center" => (page.Width - Logo.ScaledWidth) / 2,
                        "right" => page.Width - 36 - Logo.ScaledWidth,
                        _ => 36
                    } + LogoAdjustPosition;
                    Logo.SetAbsolutePosition(x, page.Height - 36 - Logo.ScaledHeight);
                    content.AddImage(Logo);
                }
                // Page one only: the side image is at most 90 pt wide, right-aligned 36 pt from
                // the edge, with its top level with the top margin at 842 - 96 = 746.
                if (SideImage != null && writer.PageNumber == 1)
                {
                    SideImage.ScaleToFit(SideImageWidth, page.Height / 2);
                    SideImage.SetAbsolutePosition(page.Width - 36 - SideImage.ScaledWidth, page.Height - 46 - LogoHeight - SideImage.ScaledHeight);
                    content.AddImage(SideImage);
                }

                // Blank footer texts are dropped and the rest share the width equally; if none
                // remain, no footer is drawn.
                var columns = FooterBodies.Where(b => !string.IsNullOrWhiteSpace(b)).ToList();
                if (columns.Any())
                {
                    // FooterMaxWidth is capped at the 523 pt inside the side margins, or the width
                    // is 523 when it is 0 or less; with 400 the table is centered at x = 97.5.
                    var footer = new PdfPTable(columns.Count) { TotalWidth = FooterMaxWidth > 0 ? Math.Min(FooterMaxWidth, page.Width - 72) : page.Width - 72 };
                    foreach (var column in columns)
                        footer.AddCell(new PdfPCell(new Phrase(column, FontFactory.GetFont(FontFactory.HELVETICA, 8))) { Border = Rectangle.TOP_BORDER });
                    footer.WriteSelectedRows(0, -1, (page.Width - footer.TotalWidth) / 2, 20 + FooterHeight, content);
                }

                // The demo mark crosses the centre of each page at 45 degrees, over the content.
                if (Demo)
                    ColumnText.ShowTextAligned(content, Element.ALIGN_CENTER,
                        new Phrase("TESTVERSION - NICHT FÜR PRODUKTION", FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 28, new BaseColor(200, 0, 0))),
                        page.Width / 2, page.Height / 2, 45);
            }
        }
    }
}

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Writes a document's header table at the top and its footer table at the bottom of each page
    /// </summary>
    public class TextEvents : PdfPageEventHelper
    {
        private readonly PdfPTable _header;
        private readonly PdfPTable _footer;

        public TextEvents(PdfPTable header, PdfPTable footer)
        {
            _header = header;
            _footer = footer;
        }

        /// <summary>
        /// Runs as each page is finished, so the same header and footer tables are drawn on every
        /// page; rows 0 to -1 means all rows.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            _header.WriteSelectedRows(0, -1, document.LeftMargin, document.PageSize.Height - 10, writer.DirectContent);
            // The footer's top edge sits TotalHeight + 10 above the page bottom, so its last row
            // ends 10 points above the edge.
            _footer.WriteSelectedRows(0, -1, document.LeftMargin, _footer.TotalHeight + 10, writer.DirectContent);
        }
    }
}

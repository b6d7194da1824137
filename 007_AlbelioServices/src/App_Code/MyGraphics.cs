/// <summary>
/// Two iTextSharp cell events stroke a rounded outline on the table background canvas when a cell
/// is laid out. This one insets each side by 1.5 points, so a 100-point-wide cell gets a 97-point
/// box, with radius 4 and the canvas's current stroke settings.
/// </summary>
internal class RoundedBorder : iTextSharp.text.pdf.IPdfPCellEvent
{
    public void CellLayout(iTextSharp.text.pdf.PdfPCell cell, iTextSharp.text.Rectangle rect, iTextSharp.text.pdf.PdfContentByte[] canvas)
    {
        var cb = canvas[iTextSharp.text.pdf.PdfPTable.BACKGROUNDCANVAS];
        cb.RoundRectangle(
            rect.Left + 1.5f,
            rect.Bottom + 1.5f,
            rect.Width - 3,
            rect.Height - 3, 4);
        cb.Stroke();
    }
}

public class RoundRectangle : iTextSharp.text.pdf.IPdfPCellEvent
{
    public void CellLayout(iTextSharp.text.pdf.PdfPCell cell, iTextSharp.text.Rectangle rect, iTextSharp.text.pdf.PdfContentByte[] canvas)
    {
        var cb = canvas[iTextSharp.text.pdf.PdfPTable.BACKGROUNDCANVAS];
        cb.RoundRectangle(
            rect.Left,
            rect.Bottom,
            rect.Width,
            rect.Height, 5);
        // Width and CMYK black are set before Stroke so they apply to this path.
        cb.SetLineWidth(1f);
        cb.SetCmykColorStrokeF(0f, 0f, 0f, 1f);
        cb.Stroke();
    }
}

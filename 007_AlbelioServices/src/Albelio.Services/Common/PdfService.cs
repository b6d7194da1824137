/*
 * Fills a PDF form template and returns the result as bytes. Each public property of the given
 * object is written into the form field of the same name. The logo and signature images are then
 * drawn over the boxes of the Logo and Signature fields. Finally the form is flattened into plain
 * page content.
 */
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Albelio.Services.Common
{
    /// <summary>
    /// PDF service: fills the PDF form templates of the medical documents
    /// </summary>
    public partial class PdfService : IPdfService
    {
        public virtual byte[] FillPdfTemplate(object template, string templatePath, string logopath, string signature)
        {
            var reader = new PdfReader(templatePath);
            using (var output = new MemoryStream())
            {
                var stamper = new PdfStamper(reader, output);
                var fields = stamper.AcroFields;
                // A null property value is written as an empty string.
                foreach (var property in template.GetType().GetProperties())
                    fields.SetField(property.Name, property.GetValue(template)?.ToString() ?? "");

                foreach (var (field, imagePath) in new[] { ("Logo", logopath), ("Signature", signature) })
                {
                    var positions = fields.GetFieldPositions(field);
                    // An image is skipped when its field is absent, its position array has fewer
                    // than five numbers, or the path is empty or names no existing file.
                    if (positions == null || positions.Length < 5 || string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
                        continue;
                    //a field's position: page, left, bottom, right, top
                    var image = Image.GetInstance(imagePath);
                    // Fits the image into the field box while keeping its aspect ratio. For
                    // example, left 50, bottom 700, right 150 and top 740 give a box 100 wide and
                    // 40 high.
                    image.ScaleToFit(positions[3] - positions[1], positions[4] - positions[2]);
                    image.SetAbsolutePosition(positions[1], positions[2]);
                    stamper.GetOverContent((int)positions[0]).AddImage(image);
                }

                // Flattening turns the fields into static content, so the returned PDF can no
                // longer be edited as a form.
                stamper.FormFlattening = true;
                // The stamper must close before ToArray, because closing writes the finished PDF
                // into the stream.
                stamper.Close();
                reader.Close();
                return output.ToArray();
            }
        }
    }
}

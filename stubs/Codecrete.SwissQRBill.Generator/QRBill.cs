// Replacement for the Codecrete.SwissQRBill.Generator package (not served): a Swiss QR bill (payment part and
// receipt) checked against the rules of the Swiss payment standards, with its QR code made by QRCoder and its PDF
// by PdfSharpCore. Only the members the SwissQrBill plug-in calls.
using System.Globalization;
using System.Numerics;
using System.Text;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using QRCoder;

namespace Codecrete.SwissQRBill.Generator;

public enum Language
{
    DE,
    FR,
    IT,
    EN,
    RM
}

public enum GraphicsFormat
{
    PDF,
    SVG,
    PNG
}

public enum OutputSize
{
    A4PortraitSheet,
    QrBillOnly
}

public class Address
{
    public string Name { get; set; }

    public string Street { get; set; }

    public string HouseNo { get; set; }

    public string PostalCode { get; set; }

    public string Town { get; set; }

    public string CountryCode { get; set; }
}

public class BillFormat
{
    public Language Language { get; set; } = Language.EN;

    public GraphicsFormat GraphicsFormat { get; set; } = GraphicsFormat.SVG;

    public OutputSize OutputSize { get; set; } = OutputSize.QrBillOnly;
}

public class Bill
{
    public string Account { get; set; }

    public string Currency { get; set; }

    public decimal? Amount { get; set; }

    public Address Creditor { get; set; }

    public Address Debtor { get; set; }

    public string Reference { get; set; }

    public string UnstructuredMessage { get; set; }

    public BillFormat Format { get; set; } = new();
}

/// <summary>
/// Only a message: the library's exception also carries a validation result, and its checks gather
/// every problem, where Validate here stops at the first.
/// </summary>
public class QRBillValidationException : Exception
{
    public QRBillValidationException(string message) : base(message)
    {
    }
}

public static class QRBill
{
    private static readonly Dictionary<Language, string[]> Labels = new()
    {
        // payment part, receipt, account / payable to, reference, additional information, payable by, currency, amount, acceptance point
        [Language.DE] = new[] { "Zahlteil", "Empfangsschein", "Konto / Zahlbar an", "Referenz", "Zusätzliche Informationen", "Zahlbar durch", "Währung", "Betrag", "Annahmestelle" },
        [Language.FR] = new[] { "Section paiement", "Récépissé", "Compte / Payable à", "Référence", "Informations supplémentaires", "Payable par", "Monnaie", "Montant", "Point de dépôt" },
        [Language.IT] = new[] { "Sezione pagamento", "Ricevuta", "Conto / Pagabile a", "Riferimento", "Informazioni supplementari", "Pagabile da", "Valuta", "Importo", "Punto di accettazione" },
        [Language.EN] = new[] { "Payment part", "Receipt", "Account / Payable to", "Reference", "Additional information", "Payable by", "Currency", "Amount", "Acceptance point" },
        [Language.RM] = new[] { "Part da pajament", "Quittanza", "Conto / Da pajar a", "Referenza", "Infurmaziuns supplementaras", "Da pajar da", "Valuta", "Import", "Post da consegna" }
    };

    /// <summary>
    /// Checks the bill and returns it in its format: the payment part and receipt as PDF, or the QR code as SVG or PNG
    /// </summary>
    public static byte[] Generate(Bill bill)
    {
        Validate(bill);
        var payload = QrCodeText(bill);
        using var qrData = new QRCodeGenerator().CreateQrCode(Encoding.UTF8.GetBytes(payload), QRCodeGenerator.ECCLevel.M);
        // SVG and PNG give the QR code alone here; the library draws the whole bill, receipt and
        // payment part, in these formats as in PDF.
        return bill.Format.GraphicsFormat switch
        {
            GraphicsFormat.SVG => Encoding.UTF8.GetBytes(new SvgQRCode(qrData).GetGraphic(5)),
            GraphicsFormat.PNG => new PngByteQRCode(qrData).GetGraphic(5),
            _ => Pdf(bill, qrData)
        };
    }

    private static string Clean(string value) => (value ?? string.Empty).Trim();

    private static string Iban(string account) => Clean(account).Replace(" ", string.Empty).ToUpperInvariant();

    private static bool IsQrIban(string iban) => int.TryParse(iban.Substring(4, 5), out var iid) && iid >= 30000 && iid <= 31999;

    private static void Validate(Bill bill)
    {
        var iban = Iban(bill.Account);
        if (iban.Length != 21 || !(iban.StartsWith("CH") || iban.StartsWith("LI")) || !iban.All(char.IsLetterOrDigit) || Mod97(iban[4..] + iban[..4]) != 1)
            throw new QRBillValidationException("Account: a valid IBAN of Switzerland or Liechtenstein is required.");
        if (bill.Currency != "CHF" && bill.Currency != "EUR")
            throw new QRBillValidationException("Currency: CHF or EUR is required.");
        if (bill.Amount.HasValue && (bill.Amount < 0.01m || bill.Amount > 999999999.99m))
            throw new QRBillValidationException("Amount: it must be between 0.01 and 999 999 999.99.");
        ValidateAddress("Creditor", bill.Creditor, true);
        ValidateAddress("Debtor", bill.Debtor, false);

        var reference = Clean(bill.Reference).Replace(" ", string.Empty);
        if (IsQrIban(iban))
        {
            if (reference.Length != 27 || !reference.All(char.IsDigit) || Mod10(reference[..26]) != reference[26] - '0')
                throw new QRBillValidationException("Reference: a QR-IBAN needs a valid QR reference.");
        }
        else if (reference.Length > 0 && (!reference.StartsWith("RF") || reference.Length > 25 || !reference.All(char.IsLetterOrDigit)
            || Mod97(reference[4..] + reference[..4]) != 1))
            throw new QRBillValidationException("Reference: only a valid creditor reference (RF) or none goes with an IBAN.");
        if (Clean(bill.UnstructuredMessage).Length > 140)
            throw new QRBillValidationException("Unstructured message: at most 140 characters.");
    }

    private static void ValidateAddress(string field, Address address, bool required)
    {
        if (address == null || string.IsNullOrWhiteSpace(address.Name) && string.IsNullOrWhiteSpace(address.Town))
        {
            if (required)
                throw new QRBillValidationException($"{field}: the address is required.");
            return;
        }
        if (string.IsNullOrWhiteSpace(address.Name) || string.IsNullOrWhiteSpace(address.PostalCode) || string.IsNullOrWhiteSpace(address.Town))
            throw new QRBillValidationException($"{field}: name, postal code and town are required.");
        if (Clean(address.CountryCode).Length != 2 || !Clean(address.CountryCode).All(char.IsLetter))
            throw new QRBillValidationException($"{field}: a two-letter country code is required.");
        if (Clean(address.Name).Length > 70 || Clean(address.Street).Length > 70 || Clean(address.HouseNo).Length > 16
            || Clean(address.PostalCode).Length > 16 || Clean(address.Town).Length > 35)
            throw new QRBillValidationException($"{field}: a field is too long.");
    }

    private static int Mod97(string text)
    {
        var digits = new StringBuilder();
        foreach (var ch in text)
            digits.Append(char.IsDigit(ch) ? ch.ToString() : (char.ToUpperInvariant(ch) - 'A' + 10).ToString());
        return (int)(BigInteger.Parse(digits.ToString()) % 97);
    }

    private static int Mod10(string digits)
    {
        int[] table = { 0, 9, 4, 6, 8, 2, 7, 1, 3, 5 };
        var carry = 0;
        foreach (var ch in digits)
            carry = table[(carry + ch - '0') % 10];
        return (10 - carry) % 10;
    }

    private static string ReferenceType(Bill bill)
    {
        var reference = Clean(bill.Reference);
        return reference.Length == 0 ? "NON" : reference.StartsWith("RF") ? "SCOR" : "QRR";
    }

    private static IEnumerable<string> AddressLines(Address address) => address == null || string.IsNullOrWhiteSpace(address.Name)
        ? Enumerable.Repeat(string.Empty, 7)
        : new[] { "S", Clean(address.Name), Clean(address.Street), Clean(address.HouseNo), Clean(address.PostalCode), Clean(address.Town), Clean(address.CountryCode).ToUpperInvariant() };

    /// <summary>
    /// The text of the QR code (Swiss payments code, version 2.0)
    /// </summary>
    private static string QrCodeText(Bill bill) => string.Join("\n", new[] { "SPC", "0200", "1", Iban(bill.Account) }
        .Concat(AddressLines(bill.Creditor))
        .Concat(Enumerable.Repeat(string.Empty, 7))
        .Concat(new[] { bill.Amount?.ToString("0.00", CultureInfo.InvariantCulture) ?? string.Empty, bill.Currency })
        .Concat(AddressLines(bill.Debtor))
        .Concat(new[] { ReferenceType(bill), Clean(bill.Reference).Replace(" ", string.Empty), Clean(bill.UnstructuredMessage), "EPD" }));

    private static string FormatAmount(decimal amount) =>
        amount.ToString("#,##0.00", new NumberFormatInfo { NumberGroupSeparator = " ", NumberDecimalSeparator = "." });

    private static string FormatIban(string iban) => string.Join(" ", Enumerable.Range(0, (iban.Length + 3) / 4).Select(i => iban.Substring(i * 4, Math.Min(4, iban.Length - i * 4))));

    private static IEnumerable<string> AddressText(Address address) => new[]
    {
        Clean(address.Name),
        (Clean(address.Street) + " " + Clean(address.HouseNo)).Trim(),
        (Clean(address.CountryCode).ToUpperInvariant() != "CH" ? Clean(address.CountryCode).ToUpperInvariant() + " - " : string.Empty) + Clean(address.PostalCode) + " " + Clean(address.Town)
    }.Where(l => l.Length > 0);

    private static double Mm(double millimetres) => millimetres * 72 / 25.4;

    private static byte[] Pdf(Bill bill, QRCodeData qrData)
    {
        var labels = Labels[bill.Format.Language];
        using var document = new PdfDocument();
        var page = document.AddPage();
        page.Width = XUnit.FromMillimeter(210);
        page.Height = XUnit.FromMillimeter(bill.Format.OutputSize == OutputSize.A4PortraitSheet ? 297 : 105);
        using var gfx = XGraphics.FromPdfPage(page);
        var top = page.Height.Point - Mm(105);
        //text as plain strings (WinAnsi), so the PDF's text can be read from its content
        var options = new XPdfFontOptions(PdfFontEncoding.WinAnsi);
        var title = new XFont("Arial", 11, XFontStyle.Bold, options);
        var heading = new XFont("Arial", 8, XFontStyle.Bold, options);
        var text = new XFont("Arial", 10, XFontStyle.Regular, options);
        var receiptHeading = new XFont("Arial", 6, XFontStyle.Bold, options);
        var receiptText = new XFont("Arial", 8, XFontStyle.Regular, options);
        var pen = new XPen(XColors.Black, 0.5);
        // Solid lines here, where the library's default separator is dashed with scissors.
        gfx.DrawLine(pen, 0, top, page.Width.Point, top);
        gfx.DrawLine(pen, Mm(62), top, Mm(62), page.Height.Point);

        void Section(double x, double y, string head, IEnumerable<string> lines, ref double next)
        {
            var receipt = x < Mm(62);
            gfx.DrawString(head, receipt ? receiptHeading : heading, XBrushes.Black, x, y);
            y += Mm(4);
            foreach (var line in lines)
            {
                gfx.DrawString(line, receipt ? receiptText : text, XBrushes.Black, x, y);
                y += Mm(4);
            }
            next = y + Mm(2);
        }

        var iban = FormatIban(Iban(bill.Account));
        // The reference is printed without spaces; the library prints it in blocks.
        var reference = Clean(bill.Reference).Replace(" ", string.Empty);
        // With no amount the amount lines stay blank; the library draws a blank field marked by
        // corners in its place.
        var amount = bill.Amount.HasValue ? FormatAmount(bill.Amount.Value) : string.Empty;

        //receipt
        var y = top + Mm(10);
        gfx.DrawString(labels[1], title, XBrushes.Black, Mm(5), y);
        y += Mm(7);
        Section(Mm(5), y, labels[2], new[] { iban }.Concat(AddressText(bill.Creditor)), ref y);
        if (reference.Length > 0)
            Section(Mm(5), y, labels[3], new[] { reference }, ref y);
        // Without a debtor the section is left out; the library shows the heading Payable by
        // (name/address) over a blank field marked by corners.
        if (bill.Debtor != null && !string.IsNullOrWhiteSpace(bill.Debtor.Name))
            Section(Mm(5), y, labels[5], AddressText(bill.Debtor), ref y);
        var amountTop = top + Mm(72);
        gfx.DrawString(labels[6], receiptHeading, XBrushes.Black, Mm(5), amountTop);
        gfx.DrawString(labels[7], receiptHeading, XBrushes.Black, Mm(20), amountTop);
        gfx.DrawString(bill.Currency, receiptText, XBrushes.Black, Mm(5), amountTop + Mm(5));
        gfx.DrawString(amount, receiptText, XBrushes.Black, Mm(20), amountTop + Mm(5));
        gfx.DrawString(labels[8], receiptHeading, XBrushes.Black, Mm(38), top + Mm(90));

        //payment part: the QR code (46 x 46 mm, Swiss cross in its middle), amount, then the text
        gfx.DrawString(labels[0], title, XBrushes.Black, Mm(67), top + Mm(10));
        var modules = qrData.ModuleMatrix;
        var quietZone = 4;
        var size = modules.Count - 2 * quietZone;
        var module = Mm(46) / size;
        var qrLeft = Mm(67);
        var qrTop = top + Mm(17);
        for (var row = 0; row < size; row++)
            for (var column = 0; column < size; column++)
                if (modules[row + quietZone][column + quietZone])
                    gfx.DrawRectangle(XBrushes.Black, qrLeft + column * module, qrTop + row * module, module, module);
        var crossLeft = qrLeft + Mm(19.5);
        var crossTop = qrTop + Mm(19.5);
        gfx.DrawRectangle(XBrushes.White, crossLeft, crossTop, Mm(7), Mm(7));
        gfx.DrawRectangle(XBrushes.Black, crossLeft + Mm(0.5), crossTop + Mm(0.5), Mm(6), Mm(6));
        gfx.DrawRectangle(XBrushes.White, crossLeft + Mm(2.75), crossTop + Mm(1.5), Mm(1.5), Mm(4));
        gfx.DrawRectangle(XBrushes.White, crossLeft + Mm(1.5), crossTop + Mm(2.75), Mm(4), Mm(1.5));
        gfx.DrawString(labels[6], heading, XBrushes.Black, Mm(67), amountTop);
        gfx.DrawString(labels[7], heading, XBrushes.Black, Mm(82), amountTop);
        gfx.DrawString(bill.Currency, text, XBrushes.Black, Mm(67), amountTop + Mm(5));
        gfx.DrawString(amount, text, XBrushes.Black, Mm(82), amountTop + Mm(5));

        y = top + Mm(10);
        Section(Mm(118), y, labels[2], new[] { iban }.Concat(AddressText(bill.Creditor)), ref y);
        if (reference.Length > 0)
            Section(Mm(118), y, labels[3], new[] { reference }, ref y);
        if (!string.IsNullOrWhiteSpace(bill.UnstructuredMessage))
            Section(Mm(118), y, labels[4], SplitLines(Clean(bill.UnstructuredMessage), 40), ref y);
        if (bill.Debtor != null && !string.IsNullOrWhiteSpace(bill.Debtor.Name))
            Section(Mm(118), y, labels[5], AddressText(bill.Debtor), ref y);

        document.Options.CompressContentStreams = false;
        using var stream = new MemoryStream();
        document.Save(stream, false);
        return stream.ToArray();
    }

    private static IEnumerable<string> SplitLines(string text, int width)
    {
        var line = new StringBuilder();
        foreach (var word in text.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            if (line.Length > 0 && line.Length + word.Length + 1 > width)
            {
                yield return line.ToString();
                line.Clear();
            }
            line.Append(line.Length > 0 ? " " : string.Empty).Append(word);
        }
        if (line.Length > 0)
            yield return line.ToString();
    }
}

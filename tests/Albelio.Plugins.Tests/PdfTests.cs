/*
 * Configures the product and category PDF plug-ins through their admin forms and reads the PDFs
 * they return with PdfPig, one text string per page. The product test posts an invalid purchase
 * code, so the page must show the license error and the PDF must carry the test mark. The category
 * test allows one item on the first page and one on each following page, so the category's two
 * products fill two pages.
 */
using UglyToad.PdfPig;
using Xunit;

namespace Albelio.Plugins.Tests;

public class PdfTests
{
    /// <summary>
    /// Page text comes out as one string per page, in page order, which lets the tests assert page
    /// counts and per-page content.
    /// </summary>
    private static string[] Pages(byte[] pdf)
    {
        using var document = PdfDocument.Open(pdf);
        return document.GetPages().Select(p => p.Text).ToArray();
    }

    private static Task<HttpResponseMessage> Configure(HttpClient client, string controller, params (string, string)[] fields) =>
        Host.PostAsync(client, $"/Admin/{controller}/Configure", $"/Admin/{controller}/Configure", null, fields);

    [Fact]
    public async Task The_product_pdf_holds_the_product_and_the_footer_and_is_marked_without_a_license()
    {
        using var host = new Host();
        var client = host.CreateClient();
        var page = await (await Configure(client, "WidgetsCProductPDF", ("LogoId", "1"), ("LogoPosition", "right"), ("FooterBody1", "Albelio Coffee"),
            ("FooterBody2", "<p>1 Main St</p>"), ("Live", "true"), ("PurchaseCode", "not-a-code"))).Content.ReadAsStringAsync();
        Assert.Contains("License is not valid: Invalid license format", page);

        // The product details widget zone must link to the PDF action before the PDF itself is
        // fetched by product id.
        Assert.Contains("/WidgetsCProductPDF/GetPdf", await client.GetStringAsync("/widget-zone/productdetails_overview_bottom?productId=3"));
        var response = await client.GetAsync("/WidgetsCProductPDF/GetPdf?pid=3");
        Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
        var text = Assert.Single(Pages(await response.Content.ReadAsByteArrayAsync()));
        Assert.Contains("Espresso Roast Beans", text);
        Assert.Contains("Espresso, Coffee", text);
        Assert.Contains("SKU: COF-ESP", text);
        Assert.Contains("1 Main St", text);
        Assert.Contains("TESTVERSION", text);
    }

    [Fact]
    public async Task The_category_pdf_holds_its_products_in_pages_of_the_set_sizes()
    {
        using var host = new Host();
        var client = host.CreateClient();
        await Configure(client, "WidgetsCategoryPDF", ("LogoId", "1"), ("SideImageId", "2"), ("ItemsOnPageOne", "1"), ("ItemsPerPage", "1"));

        var response = await client.PostAsync("/WidgetsCategoryPDF/GetPdf", new FormUrlEncodedContent(new Dictionary<string, string> { ["categoryId"] = "1" }));
        var pages = Pages(await response.Content.ReadAsByteArrayAsync());
        Assert.Equal(2, pages.Length);
        // The first page holds the category name along with the single product allowed there.
        Assert.Contains("Coffee", pages[0]);
        Assert.Contains("Colombia Filter Coffee", pages[0]);
        Assert.Contains("Espresso Roast Beans", pages[1]);
    }
}

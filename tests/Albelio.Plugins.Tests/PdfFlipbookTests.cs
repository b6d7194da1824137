/*
 * Uploads a PDF as a flipbook through the admin form, then finds the stored flipbook in the
 * in-memory settings to build its page URLs. A text file is refused first and the two-page PDF is
 * accepted. Each page is then served as a PNG under a path made of the flipbook's client id and
 * version, and deleting the flipbook removes those files. The widget zone must not reference the
 * pages, because no license is set.
 */
using System.Net;
using System.Text.Json;
using Albelio.Host4;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Albelio.Plugins.Tests;

public class PdfFlipbookTests
{
    private const string Configure = "/Admin/WidgetsPdfFlipbook/Configure";

    /// <summary>
    /// Read once for the class from the Data folder beside the test assembly.
    /// </summary>
    private static readonly byte[] TwoPagePdf = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Data", "two-pages.pdf"));

    [Fact]
    public async Task A_flipbook_made_from_a_pdf_has_an_image_a_page_and_stays_hidden_without_a_license()
    {
        using var host = new Host();
        var client = host.CreateClient();

        var refused = await (await Host.PostAsync(client, Configure, "/Admin/WidgetsPdfFlipbook/AddFlipbook", "pdfFile",
            ("notes.txt", new byte[10]), ("widgetZone", "home_page_top"))).Content.ReadAsStringAsync();
        Assert.Contains("Only PDF files are allowed.", refused);

        var page = await (await Host.PostAsync(client, Configure, "/Admin/WidgetsPdfFlipbook/AddFlipbook", "pdfFile",
            ("two-pages.pdf", TwoPagePdf), ("widgetZone", "home_page_top"), ("title", "Catalogue"))).Content.ReadAsStringAsync();
        Assert.Contains("Flipbook added (2 pages).", page);

        // The collection is kept as one JSON array in a single setting; index 0 is the flipbook
        // just added.
        var json = host.Services.GetRequiredService<InMemoryStore>().Settings.Single(s => s.Name == "pdfflipbooksettings.flipbooksjson").Value;
        var flipbook = JsonDocument.Parse(json).RootElement[0];
        var pages = $"/Plugins/Widgets.PdfFlipbook/flipbook-data/{flipbook.GetProperty("ClientId").GetString()}/{flipbook.GetProperty("BookVersion").GetString()}/pages/";
        foreach (var image in new[] { "1.png", "2.png" })
            Assert.Equal("image/png", (await client.GetAsync(pages + image)).Content.Headers.ContentType.MediaType);
        // A two-page book has no third image, so 3.png answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(pages + "3.png")).StatusCode);
        Assert.Contains("\"two\"", await client.GetStringAsync(pages + "jsonfile.js"));

        Assert.DoesNotContain(pages, await client.GetStringAsync("/widget-zone/home_page_top"));

        page = await (await Host.PostAsync(client, Configure, "/Admin/WidgetsPdfFlipbook/DeleteFlipbook", null, ("index", "0"))).Content.ReadAsStringAsync();
        Assert.Contains("No flipbooks have been added to the collection yet.", page);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(pages + "1.png")).StatusCode);
    }
}

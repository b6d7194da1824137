/*
 * Drives the content-pack admin page of a running host over HTTP. It posts zip archives built in
 * memory to the add, replace and delete actions, then fetches the served pack files to check the
 * result. The steps run in order, and each relies on the packs the previous one left: the refused
 * zip adds nothing, so index 0 is the Spring pack.
 */
using System.IO.Compression;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Albelio.Plugins.Tests;

public class ContentPackTests
{
    private const string Configure = "/Admin/WidgetsContentPack/Configure";

    private static byte[] Zip(params (string Name, string Text)[] entries)
    {
        using var stream = new MemoryStream();
        // The archive is disposed before ToArray so that its central directory has been written
        // into the stream.
        using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
            foreach (var (name, text) in entries)
                using (var writer = new StreamWriter(archive.CreateEntry(name).Open()))
                    writer.Write(text);
        return stream.ToArray();
    }

    private static async Task<string> Post(HttpClient client, string action, byte[] zip, params (string, string)[] fields) =>
        await (await Host.PostAsync(client, Configure, "/Admin/WidgetsContentPack/" + action, "zipFile",
            zip == null ? null : ("pack.zip", zip), fields)).Content.ReadAsStringAsync();

    [Fact]
    public async Task A_zip_pack_is_extracted_listed_replaced_and_deleted_and_one_without_index_html_is_refused()
    {
        using var host = new Host();
        var client = host.CreateClient();

        Assert.Contains("The zip must contain an index.html file.",
            await Post(client, "AddPack", Zip(("readme.txt", "no page")), ("NewWidgetZone", "home_page_top")));

        //an entry that points outside the pack's folder is skipped
        var page = await Post(client, "AddPack", Zip(("site/index.html", "<h1>Spring</h1>"), ("../outside.html", "x")),
            ("NewWidgetZone", "home_page_top"), ("NewTitle", "Spring"));
        // The group captures the pack's URL folder, a hex name plus the zip's own site/ folder, so
        // later requests address files relative to it.
        var path = Regex.Match(page, "href=\"(/contentpacks/[0-9a-f]+/site/)index.html\"").Groups[1].Value;
        Assert.Equal("<h1>Spring</h1>", await client.GetStringAsync(path + "index.html"));
        // The URI resolves to /contentpacks/outside.html, where the skipped entry would have been
        // served.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(path + "../../outside.html")).StatusCode);
        Assert.DoesNotContain("Spring</h1>", await client.GetStringAsync("/widget-zone/home_page_top"));

        page = await Post(client, "ReplacePack", Zip(("index.html", "<h1>Summer</h1>")), ("index", "0"));
        var replaced = Regex.Match(page, "href=\"(/contentpacks/[0-9a-f]+/)index.html\"").Groups[1].Value;
        Assert.Equal("<h1>Summer</h1>", await client.GetStringAsync(replaced + "index.html"));
        // Replacing a pack removes the old pack's folder.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(path + "index.html")).StatusCode);

        // The delete step sends no zip, and removing the only pack leaves the list empty.
        Assert.Contains("No content packs have been added yet.", await Post(client, "DeletePack", null, ("index", "0")));
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(replaced + "index.html")).StatusCode);
    }
}

/*
 * Tests the video widget's configuration, CMS videos, uploads, product videos and admin
 * permission, each against a fresh host. Admin posts go through Host.PostAsync with the configure
 * page as the source of the anti-forgery token, except product-video posts, which take it from the
 * product details block. Without a license, saved videos do not reach the public widget zones, so
 * the tests check that they are absent there while the admin pages list them. The last test signs
 * in as a customer and expects 403 on the configure page.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using Xunit;

namespace Albelio.Plugins.Tests;

public class VideoTests
{
    private const string Configure = "/Admin/WidgetsVideo/Configure";

    /// <summary>
    /// Targets any action of the video controller while taking the token from the configure page.
    /// </summary>
    private static Task<HttpResponseMessage> Post(HttpClient client, string action, params (string, string)[] fields) =>
        Host.PostAsync(client, Configure, "/Admin/WidgetsVideo/" + action, null, fields);

    [Fact]
    public async Task Configuration_is_saved_and_the_license_check_stays_in_force()
    {
        using var host = new Host();
        var client = host.CreateClient();

        var page = await (await Post(client, "Configure", ("PurchaseCode", "not-a-license"), ("MaxUploadSizeMB", "7"))).Content.ReadAsStringAsync();
        Assert.Contains("value=\"not-a-license\"", page);
        Assert.Contains("value=\"7\"", page);
        Assert.Contains("License is not valid: Invalid license format", page);

        //a code that is not signed by the vendor is refused
        var payload = Convert.ToBase64String(Encoding.UTF8.GetBytes(
            "{\"type\":\"purchase\",\"product\":\"Video\",\"storeUrl\":\"http://127.0.0.1:5080/\",\"plugin\":\"Widgets.Video\",\"albelioVersion\":\"4.90\"}"));
        // The code is the base64 payload, a dot and 256 zero bytes in base64. It passes the format
        // check and fails on the signature, as the message shows.
        page = await (await Post(client, "Configure", ("PurchaseCode", payload + "." + Convert.ToBase64String(new byte[256])), ("MaxUploadSizeMB", "7"))).Content.ReadAsStringAsync();
        Assert.Contains("License is not valid: Signature invalid", page);
    }

    [Fact]
    public async Task Cms_videos_are_added_updated_and_deleted_and_stay_hidden_without_a_license()
    {
        using var host = new Host();
        var client = host.CreateClient();
        await Post(client, "AddVideo", ("NewVideoUrl", "/uploads/videos/a.mp4"), ("NewWidgetZone", "home_page_top"), ("NewTitle", "A"));
        await Post(client, "AddVideo", ("NewVideoUrl", "/uploads/videos/b.mp4"), ("NewWidgetZone", "content_after"), ("NewTitle", "B"));
        // The third add leaves out the widget zone and is refused, so only two videos exist.
        var refused = await (await Post(client, "AddVideo", ("NewVideoUrl", "/uploads/videos/c.mp4"))).Content.ReadAsStringAsync();
        Assert.Contains("Widget zone is required.", refused);

        //the newest comes first: index 0 is b, index 1 is a
        await Post(client, "UpdateVideo", ("index", "1"), ("videoUrl", "/uploads/videos/a2.mp4"), ("widgetZone", "home_page_top"), ("height", "300"));
        // Deleting index 0 removes b, leaving the updated a2 entry on the page.
        var page = await (await Post(client, "DeleteVideo", ("index", "0"))).Content.ReadAsStringAsync();
        Assert.Contains("value=\"/uploads/videos/a2.mp4\"", page);
        Assert.DoesNotContain("/uploads/videos/b.mp4", page);

        var zone = await client.GetStringAsync("/widget-zone/home_page_top");
        Assert.Contains("<div class=\"widget\"></div>", zone);
        Assert.DoesNotContain("a2.mp4", zone);
    }

    [Fact]
    public async Task Upload_takes_video_files_within_the_size_limit_only()
    {
        using var host = new Host();
        var client = host.CreateClient();
        await Post(client, "Configure", ("MaxUploadSizeMB", "1"));

        // Posts a zero-filled file of the given size in the default videoFile field and parses the
        // JSON answer.
        async Task<JsonElement> Upload(string name, int size) => JsonDocument.Parse(await (await Host.PostAsync(client, Configure,
            "/Admin/WidgetsVideo/UploadVideo", (name, new byte[size]))).Content.ReadAsStringAsync()).RootElement;

        var mp4 = await Upload("clip.mp4", 1000);
        Assert.True(mp4.GetProperty("result").GetBoolean());
        var url = mp4.GetProperty("url").GetString();
        // The returned URL serves the stored file back with the same byte count.
        Assert.Equal(1000, (await client.GetByteArrayAsync(url)).Length);

        Assert.Equal("Only .mp4, .webm and .ogg files are allowed.", (await Upload("notes.txt", 10)).GetProperty("message").GetString());
        // Two megabytes exceed the 1 MB limit set above, so the result is false even though .webm
        // is allowed.
        Assert.False((await Upload("big.webm", 2 * 1024 * 1024)).GetProperty("result").GetBoolean());
    }

    [Fact]
    public async Task Product_videos_are_managed_in_the_product_block_and_gated_on_the_product_page()
    {
        using var host = new Host();
        var client = host.CreateClient();
        const string block = "/widget-zone/admin_product_details_block?productId=1";

        // This local Post shadows the class helper: its token comes from the product block, and
        // every call adds productId 1.
        async Task<string> Post(string action, params (string, string)[] fields) => await (await Host.PostAsync(client, block,
            "/Admin/WidgetsVideo/" + action, null, fields.Append(("productId", "1")).ToArray())).Content.ReadAsStringAsync();

        Assert.Contains("\"result\":true", await Post("AddProductVideo", ("videoUrl", "/uploads/videos/p1.mp4"), ("widgetZone", "productdetails_top")));
        Assert.Contains("\"result\":true", await Post("AddProductVideo", ("videoUrl", "/uploads/videos/p2.mp4"), ("widgetZone", "productdetails_bottom")));
        Assert.Contains("\"result\":true", await Post("UpdateProductVideo", ("index", "0"), ("videoUrl", "/uploads/videos/p3.mp4"), ("widgetZone", "productdetails_bottom")));
        // Index 5 lies past the two entries, so the action answers with an error message instead
        // of a result.
        Assert.Contains("Invalid index.", await Post("DeleteProductVideo", ("index", "5")));
        Assert.Contains("\"result\":true", await Post("DeleteProductVideo", ("index", "1")));

        var admin = await client.GetStringAsync(block);
        Assert.Contains("/uploads/videos/p3.mp4 (productdetails_bottom)", admin);
        Assert.DoesNotContain("p1.mp4", admin);
        // The product page zone leaves p3 out because no license is set.
        Assert.DoesNotContain("p3.mp4", await client.GetStringAsync("/widget-zone/productdetails_bottom?productId=1"));
    }

    [Fact]
    public async Task Only_customers_with_the_widget_permission_configure()
    {
        using var host = new Host("customer@albelio.local");
        // This customer lacks the widget permission, so the configure page answers 403.
        Assert.Equal(HttpStatusCode.Forbidden, (await host.CreateClient().GetAsync(Configure)).StatusCode);
    }
}

/*
 * Uploads a picture, adds two sliders, updates the second with the picture and texts, deletes the
 * first, and then checks the widget zone and the slider data JSON. After the delete, the remaining
 * slider is listed as Slider 1, and its data URL uses col/0.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Albelio.Plugins.Tests;

public class RadialumeSliderTests
{
    private const string Configure = "/Admin/WidgetsRadialumeSlider/Configure";

    private static async Task<string> Post(HttpClient client, string action, params (string, string)[] fields) =>
        await (await Host.PostAsync(client, Configure, "/Admin/WidgetsRadialumeSlider/" + action, null, fields)).Content.ReadAsStringAsync();

    [Fact]
    public async Task Sliders_are_added_and_deleted_and_their_data_is_marked_unlicensed()
    {
        using var host = new Host();
        var client = host.CreateClient();
        // A one-byte body labelled image/png in the qqfile field is the upload; the JSON answer
        // supplies the picture id and the image URL used below.
        var upload = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 1 }) { Headers = { ContentType = new("image/png") } }, "qqfile", "a.png" } };
        var picture = JsonNode.Parse(await (await client.PostAsync("/Admin/Picture/AsyncUpload", upload)).Content.ReadAsStringAsync());

        await Post(client, "AddSlider", ("widgetZone", "content_after"));
        await Post(client, "AddSlider", ("widgetZone", "home_page_top"), ("sliderHeight", "500"));
        await Post(client, "UpdateSlider", ("index", "1"), ("WidgetZone", "home_page_top"), ("SliderHeight", "500"),
            ("Picture2Id", picture["pictureId"].ToString()), ("Text2", "Spring"), ("SliderTitle", "Albelio"), ("SliderSubTitle", "Seasons"));
        var page = await Post(client, "DeleteSlider", ("index", "0"));
        Assert.Contains("<h3>Slider 1</h3>", page);
        Assert.DoesNotContain("<h3>Slider 2</h3>", page);

        var zone = await client.GetStringAsync("/widget-zone/home_page_top");
        Assert.Contains("data-src=\"/Plugins/RadialumeSlider/col/0/slider-data.json\"", zone);
        Assert.Contains(picture["imageUrl"].ToString(), zone);

        var data = JsonNode.Parse(await client.GetStringAsync("/Plugins/RadialumeSlider/col/0/slider-data.json"));
        // The slide keys are sorted before the comparison, so the order of the JSON object does
        // not matter.
        Assert.Equal(new[] { "132", "135" }, data["slides"].AsObject().Select(s => s.Key).OrderBy(k => k));
        Assert.Equal("[500,500,\"#a\",\"#a\",\"#a\"]", data["settings"]["size"]["height"].ToJsonString());
        var global = data["slides"]["135"]["layers"];
        Assert.Equal("Spring", global["12"]["content"]["text"].ToString());
        Assert.Equal("Albelio", global["16"]["content"]["text"].ToString());
        // Layer 17 carries the unlicensed mark, because no license was set.
        Assert.Equal("✖✖✖ UNLICENSED ✖✖✖", global["17"]["content"]["text"].ToString());
    }
}

/*
 * Starts a fresh host, checks that the instant search widget is among the active widgets, then
 * saves its settings through the admin form and queries the public search endpoint. The form post
 * goes through Host.PostAsync, which first loads the configure page to lift its anti-forgery
 * token, so the page and the action URL are the same. The search answers are parsed as JSON and
 * checked for products, categories, topics and an empty manufacturer list, because the saved
 * settings turn manufacturer search off.
 */
using System.Text.Json;
using Albelio.Core.Domain.Cms;
using Albelio.Services.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Albelio.Plugins.Tests;

public class InstantSearchTests
{
    [Fact]
    public async Task Installed_configured_and_searching_products_categories_manufacturers_and_topics()
    {
        using var host = new Host();
        var client = host.CreateClient();

        // The setting service comes from a scope of its own, which is disposed right after this
        // check and before the HTTP calls begin.
        using (var scope = host.Services.CreateScope())
            Assert.Contains("Widgets.InstantSearch", (await scope.ServiceProvider.GetRequiredService<ISettingService>().LoadSettingAsync<WidgetSettings>(0)).ActiveWidgetSystemNames);

        //no manufacturers in the answer once they are not searched
        var page = await (await Host.PostAsync(client, "/Admin/InstantSearch/Configure", "/Admin/InstantSearch/Configure", null,
            ("WidgetZone", "header_after"), ("MinQueryLength", "3"), ("DebounceMs", "250"), ("MaxProducts", "5"), ("MaxCategories", "4"),
            ("MaxManufacturers", "3"), ("MaxTopics", "2"), ("SearchManufacturers", "false"), ("SearchTopics", "true"), ("ThumbnailSize", "64")))
            .Content.ReadAsStringAsync();
        Assert.Contains("The plugin has been saved.", page);
        Assert.Contains("name=\"MinQueryLength\" value=\"3\"", page);

        var tea = JsonDocument.Parse(await client.GetStringAsync("/instant-search/search?q=tea")).RootElement;
        Assert.Equal("Green Sencha Tea", tea.GetProperty("products")[0].GetProperty("name").GetString());
        Assert.Equal("$8.00", tea.GetProperty("products")[0].GetProperty("price").GetString());
        Assert.Equal("Tea", tea.GetProperty("categories")[0].GetProperty("name").GetString());
        // Zero because SearchManufacturers was posted as false, even though MaxManufacturers is 3.
        Assert.Equal(0, tea.GetProperty("manufacturers").GetArrayLength());
        Assert.Equal("About us", JsonDocument.Parse(await client.GetStringAsync("/instant-search/search?q=about")).RootElement
            .GetProperty("topics")[0].GetProperty("title").GetString());

        //a category scope keeps the products of other categories out
        Assert.Equal(0, JsonDocument.Parse(await client.GetStringAsync("/instant-search/search?q=espresso&categoryId=2")).RootElement
            .GetProperty("products").GetArrayLength());
        // A query of a single space, sent as %20, returns every list empty in exactly this key
        // order, so the whole answer is compared as one string rather than parsed.
        Assert.Equal("{\"products\":[],\"topics\":[],\"manufacturers\":[],\"categories\":[],\"noResultsHtml\":\"\"}",
            await client.GetStringAsync("/instant-search/search?q=%20"));

        //the widget stays empty without a license
        Assert.Contains("<div class=\"widget\"></div>", await client.GetStringAsync("/widget-zone/header_after"));
    }
}

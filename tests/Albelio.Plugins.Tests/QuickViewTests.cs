/*
 * Checks that the quick view widget is active for store 0 straight after start, that its configure
 * form keeps the button text while reporting the invalid license, and that the product box widget
 * zone renders the button with that text.
 */
using Albelio.Host4;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Albelio.Plugins.Tests;

public class QuickViewTests
{
    [Fact]
    public async Task Installed_as_an_active_widget_its_button_shows_the_configured_text_in_the_product_box()
    {
        using var host = new Host();
        var client = host.CreateClient();
        // The active widget names are stored as one comma-separated setting.
        Assert.Contains(host.Services.GetRequiredService<InMemoryStore>().Settings,
            s => s.Name == "widgetsettings.activewidgetsystemnames" && s.StoreId == 0 && s.Value.Split(',').Contains("Widgets.QuickView"));

        const string configure = "/Admin/WidgetsQuickView/Configure";
        var page = await (await Host.PostAsync(client, configure, configure, null, ("ButtonText", "Peek"), ("PurchaseCode", "not-a-license"))).Content.ReadAsStringAsync();
        Assert.Contains("value=\"Peek\"", page);
        Assert.Contains("Invalid: Invalid license format", page);

        Assert.Contains("<button type=\"button\" class=\"quick-view-button\" data-productid=\"1\">Peek</button>",
            await client.GetStringAsync("/widget-zone/productbox_addinfo_after?productId=1"));
    }
}

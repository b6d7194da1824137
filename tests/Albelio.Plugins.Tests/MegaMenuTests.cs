/*
 * Saves the mega menu settings, including one per-category override, through the plug-in's
 * configure form, then builds the menu model directly from the plug-in's factory service. The
 * factory interface is found by name across the loaded assemblies and called through dynamic, so
 * the test needs no compile-time reference to the plug-in assembly. The model checks follow from
 * the posted values: depth 1, manufacturers and topics shown, one featured product, and the
 * override that disables category 2.
 */
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Albelio.Plugins.Tests;

public class MegaMenuTests
{
    [Fact]
    public async Task The_menu_lists_the_categories_with_their_subcategories_manufacturers_and_topics_as_configured()
    {
        using var host = new Host();
        var client = host.CreateClient();
        var page = await (await Host.PostAsync(client, "/Plugins/MegaMenu/Configure", "/Plugins/MegaMenu/Configure", null,
            ("WidgetZone", "header_after"), ("DefaultColumns", "3"), ("MaxDepth", "1"), ("ShowManufacturers", "true"), ("ShowTopics", "true"),
            ("ShowFeaturedProducts", "true"), ("FeaturedProductsCount", "1"), ("RootPictureSize", "32"), ("SubPictureSize", "48"),
            ("FeaturedPictureSize", "96"), ("BannerColumnWidth", "260"), ("CacheTimeMinutes", "0"), ("TopicsSelectedIds", "2"),
            ("ManufacturersPlacement", "3"), ("CategoryOverrides[0].CategoryId", "2"), ("CategoryOverrides[0].Enabled", "false"),
            ("CategoryOverrides[0].Columns", "2"))).Content.ReadAsStringAsync();
        Assert.Contains("The plugin has been saved.", page);
        // Placement value 3 is posted, and the saved page shows it selected as the bottom column
        // option; the model later reports it as BottomLeft.
        Assert.Contains("<option value=\"3\" selected=\"selected\">Bottom column", page);

        //the widget is empty without a license; the menu it shows under one, as the widget asks its factory for it
        Assert.Contains("<div class=\"widget\"></div>", await client.GetStringAsync("/widget-zone/header_after"));
        using var scope = host.Services.CreateScope();
        // GetType returns null for each assembly that lacks the type, so First picks the assembly
        // that holds it and throws if none is loaded.
        var factoryType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("Albelio.Plugin.Widgets.MegaMenu.Services.IMegaMenuModelFactory"))
            .First(t => t != null);
        dynamic factory = scope.ServiceProvider.GetRequiredService(factoryType);
        dynamic model = await factory.PrepareMegaMenuModelAsync();

        //Tea is switched off by its override
        var coffee = Assert.Single((IEnumerable<dynamic>)model.RootItems);
        Assert.Equal("Coffee", (string)coffee.Name);
        // Three columns come from DefaultColumns, because the override with two columns belongs to
        // the disabled category.
        Assert.Equal(3, (int)coffee.Columns);
        Assert.Equal("/espresso", (string)Assert.Single((IEnumerable<dynamic>)coffee.Children).Url);
        Assert.Equal(new[] { "Albelio Roasters", "Kyoto Tea House", "About us" },
            ((IEnumerable<dynamic>)coffee.ExtraGroups).SelectMany(g => (IEnumerable<dynamic>)g.Items).Select(i => (string)i.Name));
        Assert.Equal("Colombia Filter Coffee", (string)Assert.Single((IEnumerable<dynamic>)coffee.FeaturedProducts).Name);
        Assert.Equal("BottomLeft", model.ManufacturersPlacement.ToString());
    }
}

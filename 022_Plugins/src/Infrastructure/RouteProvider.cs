/*
 * Registers two JSON routes that both end at the SliderData action of
 * RadialumeSliderPublicController. Each route fixes a different src value, "col" or "product",
 * which tells them apart.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Infrastructure;

public class RouteProvider : IRouteProvider
{
    /// <summary>
    /// The int constraints match only numeric segments.
    /// Plugins/RadialumeSlider/product/42/1/slider-data.json gives pid 42, idx 1 and src "product",
    /// while a non-numeric segment such as col/abc matches neither route.
    /// </summary>
    public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
    {
        // Data of a slider of the collection
        endpointRouteBuilder.MapControllerRoute(
            name: "Plugin.Widgets.RadialumeSlider.SliderData",
            pattern: "Plugins/RadialumeSlider/col/{idx:int}/slider-data.json",
            defaults: new { controller = "RadialumeSliderPublic", action = "SliderData", src = "col" });

        // Data of a product's slider
        endpointRouteBuilder.MapControllerRoute(
            name: "Plugin.Widgets.RadialumeSlider.ProductSliderData",
            pattern: "Plugins/RadialumeSlider/product/{pid:int}/{idx:int}/slider-data.json",
            defaults: new { controller = "RadialumeSliderPublic", action = "SliderData", src = "product" });
    }

    public int Priority => 0;
}

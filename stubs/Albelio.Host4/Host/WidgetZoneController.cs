// Stand-in for the later platform version: the page that renders a widget zone.
using Albelio.Services.Cms;
using Albelio.Web.Framework.Infrastructure;
using Microsoft.AspNetCore.Mvc;

namespace Albelio.Host4.Controllers;

public class WidgetZoneController(IServiceProvider services, InMemoryStore data) : Controller
{
    public record WidgetZoneModel(string Zone, object AdditionalData, IList<Type> ViewComponents);

    /// <summary>
    /// Invokes, for the zone, the view component of each installed widget plug-in that names the zone (with the product
    /// or category of the page as additional data)
    /// </summary>
    public async Task<IActionResult> Index(string zone, int? productId, int? categoryId)
    {
        zone ??= PublicWidgetZones.HomepageTop;
        var components = new List<Type>();
        foreach (var type in data.InstalledPlugins)
        {
            if (services.GetService(type) is not IWidgetPlugin widget)
                continue;
            if ((await widget.GetWidgetZonesAsync()).Contains(zone, StringComparer.InvariantCultureIgnoreCase))
                components.Add(widget.GetWidgetViewComponent(zone));
        }
        var product = productId.HasValue ? data.Products.FirstOrDefault(p => p.Id == productId) : null;
        var category = categoryId.HasValue ? data.Categories.FirstOrDefault(c => c.Id == categoryId) : null;
        return View(new WidgetZoneModel(zone, (object)product ?? category, components));
    }
}

// Stand-in for the later platform version: a small host program. It loads the plug-ins built into
// Plugins/<SystemName>/, registers the platform services, runs each plug-in's IAlbelioStartup and
// IRouteProvider, installs each plug-in on first start, serves plug-in controllers (Razor views compiled
// at run time) and renders a widget zone at /widget-zone/{zone} (?productId= for product zones, ?categoryId= for category zones).
using System.ComponentModel;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.ComponentModel;
using Albelio.Core.Infrastructure;
using Albelio.Host4;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Messages;
using Albelio.Services.Plugins;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Web.Framework.Mvc.Routing;

var contentRoot = Platform.ContentRoot;
//the web root exists before the host starts, so that its path is set on the first start too
Directory.CreateDirectory(Path.Combine(contentRoot, "wwwroot"));
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = contentRoot });

var plugins = PluginLoader.Load(Path.Combine(contentRoot, "Plugins"));
builder.Services.AddControllersWithViews()
    .AddNewtonsoftJson()
    .AddRazorRuntimeCompilation(options =>
    {
        foreach (var assembly in plugins)
            options.AdditionalReferencePaths.Add(assembly.Location);
    })
    .ConfigureApplicationPartManager(manager =>
    {
        foreach (var assembly in plugins)
            manager.ApplicationParts.Add(new PluginPart(assembly));
    });

var services = builder.Services;
services.AddHttpContextAccessor();
services.AddHttpClient();
services.AddSingleton<InMemoryStore>();
services.AddScoped<StoreService>();
services.AddScoped<IStoreService>(s => s.GetRequiredService<StoreService>());
services.AddScoped<IStoreContext>(s => s.GetRequiredService<StoreService>());
services.AddScoped<IProductService, ProductService>();
services.AddScoped<IGenericAttributeService, GenericAttributeService>();
services.AddScoped<ISettingService, SettingService>();
services.AddScoped<ILocalizationService, LocalizationService>();
services.AddScoped<INotificationService, NotificationService>();
services.AddScoped<IPermissionService, PermissionService>();
services.AddScoped<IWebHelper, WebHelper>();
services.AddSingleton<IAlbelioFileProvider, AlbelioFileProvider>();
CommonHelper.DefaultFileProvider = new AlbelioFileProvider(builder.Environment);
TypeDescriptor.AddAttributes(typeof(List<string>), new TypeConverterAttribute(typeof(GenericListTypeConverter<string>)));
services.AddCatalogStandIns(plugins);
services.AddPlatformServices(plugins);

var startups = PluginLoader.Instances<IAlbelioStartup>(plugins).OrderBy(s => s.Order).ToList();
foreach (var startup in startups)
    startup.ConfigureServices(services, builder.Configuration);
foreach (var pluginType in PluginLoader.Types<IPlugin>(plugins))
    services.AddScoped(pluginType);

var app = builder.Build();
EngineContext.Current = new AlbelioEngine(app.Services);
app.UseStaticFiles();
app.UseSession();
foreach (var startup in startups)
    startup.Configure(app);
app.UseRouting();

foreach (var routeProvider in PluginLoader.Instances<IRouteProvider>(plugins).OrderByDescending(r => r.Priority))
    routeProvider.RegisterRoutes(app);
app.MapControllerRoute("areaRoute", "{area:exists}/{controller}/{action=Index}/{id?}");
app.MapControllerRoute("widgetZone", "widget-zone/{zone}", new { controller = "WidgetZone", action = "Index" });
app.MapControllerRoute("default", "{controller=WidgetZone}/{action=Index}/{id?}");

//first start: install each plug-in
using (var scope = app.Services.CreateScope())
{
    var data = scope.ServiceProvider.GetRequiredService<InMemoryStore>();
    foreach (var pluginType in PluginLoader.Types<IPlugin>(plugins).Where(data.InstalledPlugins.Add))
        await ((IPlugin)scope.ServiceProvider.GetRequiredService(pluginType)).InstallAsync();
}
await app.StartPlatformAsync();

app.Run();

public partial class Program
{
}

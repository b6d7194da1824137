// Stand-in for the later platform version: registers its checkout, payment, message and plug-in services and the
// event consumers of the plug-ins, and prepares the store at start.
using System.Reflection;
using Albelio.Core;
using Albelio.Core.Domain.Configuration;
using Albelio.Core.Domain.Directory;
using Albelio.Services.Authentication;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Events;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Services.Plugins;
using Albelio.Services.Tax;
using Albelio.Web.Factories;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Razor.RuntimeCompilation;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.Extensions.FileProviders;

namespace Albelio.Host4;

public static class Platform
{
    /// <summary>
    /// The host's folder (Plugins/, App_Data/, wwwroot/): stubs/Albelio.Host4 of the checkout that the running program sits in
    /// </summary>
    public static string ContentRoot
    {
        get
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs", "Albelio.Host4")))
                folder = folder.Parent;
            return Path.Combine(folder.FullName, "stubs", "Albelio.Host4");
        }
    }

    public static void AddPlatformServices(this IServiceCollection services, IList<Assembly> plugins)
    {
        services.AddDistributedMemoryCache();
        services.AddSession();
        services.AddScoped<IWorkContext, WorkContext>();
        services.AddScoped<IAuthenticationService, AuthenticationService>();
        services.AddScoped<CustomerService>();
        services.AddScoped<ICustomerService>(s => s.GetRequiredService<CustomerService>());
        services.AddScoped<ICustomerRegistrationService>(s => s.GetRequiredService<CustomerService>());
        services.AddScoped<DirectoryService>();
        services.AddScoped<IAddressService>(s => s.GetRequiredService<DirectoryService>());
        services.AddScoped<ICurrencyService>(s => s.GetRequiredService<DirectoryService>());
        services.AddScoped<ICountryService>(s => s.GetRequiredService<DirectoryService>());
        services.AddScoped<ShoppingCartService>();
        services.AddScoped<IShoppingCartService>(s => s.GetRequiredService<ShoppingCartService>());
        services.AddScoped<IOrderTotalCalculationService>(s => s.GetRequiredService<ShoppingCartService>());
        services.AddScoped<ITaxService>(s => s.GetRequiredService<ShoppingCartService>());
        services.AddScoped<IShoppingCartModelFactory, ShoppingCartModelFactory>();
        services.AddScoped<IOrderService, OrderService>();
        services.AddScoped<IOrderProcessingService, OrderProcessingService>();
        services.AddScoped<QueuedEmailService>();
        services.AddScoped<IQueuedEmailService>(s => s.GetRequiredService<QueuedEmailService>());
        services.AddScoped<IWorkflowMessageService>(s => s.GetRequiredService<QueuedEmailService>());
        services.AddScoped<IMessageTemplateService>(s => s.GetRequiredService<QueuedEmailService>());
        services.AddScoped<PluginService>();
        services.AddScoped<IPluginService>(s => s.GetRequiredService<PluginService>());
        services.AddScoped<IPluginManager<IPlugin>>(s => s.GetRequiredService<PluginService>());
        services.AddScoped<IPaymentPluginManager>(s => s.GetRequiredService<PluginService>());
        services.AddScoped<IPaymentService, PaymentService>();
        services.AddScoped<Albelio.Services.Logging.ILogger, Logger>();
        services.AddScoped<IEventPublisher, EventPublisher>();
        services.AddScoped<Albelio.Web.Framework.UI.IAlbelioHtmlHelper, Albelio.Web.Framework.UI.AlbelioHtmlHelper>();
        services.AddSingleton<IActionContextAccessor, ActionContextAccessor>();
        services.AddScoped(s => s.GetRequiredService<IUrlHelperFactory>().GetUrlHelper(s.GetRequiredService<IActionContextAccessor>().ActionContext));

        //the later-version views of part 024: its web root as the platform's (two of its folders hold one), and the Pacific theme
        var part024Sources = Path.GetFullPath(Path.Combine(ContentRoot, "..", "..", "024_AlbelioWeb", "src"));
        services.Configure<MvcRazorRuntimeCompilationOptions>(options =>
        {
            options.FileProviders.Add(new PhysicalFileProvider(part024Sources));
            options.FileProviders.Add(new PhysicalFileProvider(Path.Combine(part024Sources, "Presentation", "Albelio.Web")));
        });
        services.Configure<RazorViewEngineOptions>(options => options.ViewLocationFormats.Add("/Themes/Pacific/Views/Shared/{0}.cshtml"));

        foreach (var type in PluginLoader.Types<object>(plugins))
            foreach (var consumer in type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IConsumer<>)))
                services.AddScoped(consumer, type);
    }

    /// <summary>
    /// After the plug-ins are installed: the migrations (on the first start they build the SQLite file), the primary currency, and the setting rows that the configuration
    /// section "Settings" gives (name = value, for all stores)
    /// </summary>
    public static async Task StartPlatformAsync(this WebApplication app)
    {
        var dataFolder = Path.Combine(app.Environment.ContentRootPath, "App_Data");
        Directory.CreateDirectory(dataFolder);
        Albelio.Data.Migrations.MigrationRunner.MigrateUp(app.Configuration["DataConnectionString"]
            ?? $"Data Source={Path.Combine(dataFolder, "albelio.sqlite")}");
        using var scope = app.Services.CreateScope();
        var settingService = scope.ServiceProvider.GetRequiredService<ISettingService>();
        if (!await settingService.SettingExistsAsync(new CurrencySettings(), s => s.PrimaryStoreCurrencyId))
            await settingService.SaveSettingAsync(new CurrencySettings { PrimaryStoreCurrencyId = 1 });

        var data = scope.ServiceProvider.GetRequiredService<InMemoryStore>();
        lock (data.Settings)
        {
            foreach (var row in app.Configuration.GetSection("Settings").GetChildren())
            {
                var name = row.Key.ToLowerInvariant();
                var setting = data.Settings.FirstOrDefault(s => s.Name == name && s.StoreId == 0);
                if (setting == null)
                    data.Settings.Add(new Setting { Id = data.Settings.Count + 1, Name = name, Value = row.Value, StoreId = 0 });
                else
                    setting.Value = row.Value;
            }
        }
    }
}

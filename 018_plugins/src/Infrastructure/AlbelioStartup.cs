using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.MegaMenu.Services;

namespace Albelio.Plugin.Widgets.MegaMenu.Infrastructure;

/// <summary>
/// Represents object for the configuring services on application startup
/// </summary>
public class AlbelioStartup : IAlbelioStartup
{
    /// <summary>
    /// Add and configure any of the middleware
    /// </summary>
    /// <param name="services">Collection of service descriptors</param>
    /// <param name="configuration">Configuration of the application</param>
    public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
    {
        //factories
        services.AddScoped<IMegaMenuModelFactory, MegaMenuModelFactory>();
        //license
        services.AddScoped<IMegaMenuLicenseService, MegaMenuLicenseService>();
        // Consumers must resolve this client by the exact name "MegaMenuTrial" through
        // IHttpClientFactory. The factory pools and reuses the plain HttpClientHandler set here,
        // so clients created by name should not be disposed expecting the handler to go with them.
        services.AddHttpClient("MegaMenuTrial")
            .ConfigurePrimaryHttpMessageHandler(() => new HttpClientHandler());
    }

    /// <summary>
    /// Configure the using of added middleware
    /// </summary>
    /// <param name="application">Builder for configuring an application's request pipeline</param>
    public void Configure(IApplicationBuilder application)
    {
    }

    /// <summary>
    /// Gets order of this startup configuration implementation
    /// </summary>
    public int Order => 3000; //MegaMenu should be loaded after MVC
}

using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.InstantSearch.Services;

namespace Albelio.Plugin.Widgets.InstantSearch.Infrastructure;

/// <summary>
/// Registers services needed by the Instant Search plugin.
/// </summary>
public class AlbelioStartup : IAlbelioStartup
{
    /// <summary>
    /// Registers services with the dependency injection container.
    /// </summary>
    /// <param name="services">The service collection.</param>
    /// <param name="configuration">The application configuration.</param>
    public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
    {
        // Scoped registrations give one instance per request scope, so these services can depend
        // on other scoped services.
        services.AddScoped<IInstantSearchService, InstantSearchService>();
        services.AddScoped<IInstantSearchLicenseService, InstantSearchLicenseService>();
        // Named client: a factory lookup must use exactly "InstantSearchTrial", or it gets a
        // client without this registration's configuration.
        services.AddHttpClient("InstantSearchTrial");
    }

    /// <summary>
    /// Configures the request pipeline.
    /// </summary>
    /// <param name="application">The application builder.</param>
    public void Configure(IApplicationBuilder application)
    {
    }

    /// <summary>
    /// Gets a value indicating the startup application task order.
    /// </summary>
    public int Order => 3001;
}

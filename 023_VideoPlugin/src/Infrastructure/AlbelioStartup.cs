using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.Video.Services;

namespace Albelio.Plugin.Widgets.Video.Infrastructure;

/// <summary>
/// Represents startup class
/// </summary>
public class AlbelioStartup : IAlbelioStartup
{
    /// <summary>
    /// Add services for the plugin
    /// </summary>
    public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
    {
        // Scoped, so each request gets its own license service, working with that request's store
        // context.
        services.AddScoped<IVideoLicenseService, VideoLicenseService>();

        // Named HTTP client used by the trial license lookup.
        services.AddHttpClient(VideoTrialDefaults.HttpClientName);
    }

    /// <summary>
    /// Configure the using of added middleware
    /// </summary>
    public void Configure(IApplicationBuilder application)
    {
    }

    /// <summary>
    /// Gets order of this startup configuration implementation
    /// </summary>
    public int Order => 101;
}

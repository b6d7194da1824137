/*
 * Registers the CategoryPDF plug-in's license service and adds no middleware. Order gives this
 * startup the value 3000.
 */
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.CategoryPDF.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Albelio.Plugin.Widgets.CategoryPDF.Infrastructure
{
    /// <summary>
    /// Registers the plug-in's services
    /// </summary>
    public class AlbelioStartup : IAlbelioStartup
    {
        public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
        {
            // Scoped, so each request scope gets its own CategoryPDFLicenseService behind the
            // interface.
            services.AddScoped<ICategoryPDFLicenseService, CategoryPDFLicenseService>();
        }

        public void Configure(IApplicationBuilder application)
        {
        }

        public int Order => 3000;
    }
}

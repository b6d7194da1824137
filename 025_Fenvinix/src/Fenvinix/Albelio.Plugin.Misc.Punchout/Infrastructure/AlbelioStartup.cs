/*
 * Registers the punchout services with a scoped lifetime and adds PunchoutCheckoutFilter as a
 * global MVC filter, so it runs around every controller action of the site, not only the
 * plug-in's. AddService resolves the filter from the container, which is why the filter is also
 * registered as a service. Configure adds no middleware.
 */
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Misc.Punchout.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Albelio.Plugin.Misc.Punchout.Infrastructure
{
    public class AlbelioStartup : IAlbelioStartup
    {
        public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
        {
            services.AddScoped<IPunchoutService, PunchoutService>();
            services.AddScoped<ICartPunchoutService, CartPunchoutService>();
            services.AddScoped<ICatalogueService, CatalogueService>();
            services.AddScoped<PunchoutCheckoutFilter>();
            services.Configure<MvcOptions>(options => options.Filters.AddService<PunchoutCheckoutFilter>());
        }

        public void Configure(IApplicationBuilder application)
        {
        }

        public int Order => 101;
    }
}

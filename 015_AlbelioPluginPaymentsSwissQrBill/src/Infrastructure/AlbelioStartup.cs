using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Albelio.Core.Infrastructure;

namespace Albelio.Plugin.Payments.SwissQrBill.Infrastructure
{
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
            // Both services are scoped, so each request gets its own instance, shared by
            // everything resolved within that request. A singleton must not take either one as a
            // constructor dependency, or it would keep a request-bound instance alive beyond its
            // scope.
            services.AddScoped<ISwissQrBillLicenseService, SwissQrBillLicenseService>();
            services.AddScoped<ISwissQrService, SwissQrService>();
        }

        /// <summary>
        /// Configure the using of added middleware. This method is only used to create the 
        /// request processing pipeline and configure specific AlbelioCommerce settings.
        /// </summary>
        /// <param name="application">Builder for configuring an application's request pipeline</param>
        public void Configure(IApplicationBuilder application)
        {
        }

        /// <summary>
        /// Gets order of this startup configuration implementation
        /// </summary>
        public int Order => 101;
    }
}

/*
 * Startup hook for the payment plugin whose two configuration methods are empty, so it registers
 * no services and no middleware and only reports an Order of 101.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Albelio.Core.Infrastructure;

namespace Albelio.Plugin.Payments.Saferpay.Infrastructure
{
    public class AlbelioStartup : IAlbelioStartup
    {
        public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
        {

        }

        public void Configure(IApplicationBuilder application)
        {

        }

        public int Order => 101;
    }
}

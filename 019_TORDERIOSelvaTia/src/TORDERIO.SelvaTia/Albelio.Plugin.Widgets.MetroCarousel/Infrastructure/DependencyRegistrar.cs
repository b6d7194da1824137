/*
 * Registers the carousel controller with the Autofac container so that its cache parameter gets
 * the named static cache.
 */
using Autofac;
using Autofac.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Infrastructure;
using Albelio.Core.Infrastructure.DependencyManagement;
using Albelio.Plugin.Widgets.MetroCarousel.Controllers;

namespace Albelio.Plugin.Widgets.MetroCarousel.Infrastructure
{
    public class DependencyRegistrar : IDependencyRegistrar
    {
        public virtual void Register(ContainerBuilder builder, ITypeFinder typeFinder)
        {
            // ForNamed binds only the ICacheManager parameter, which keeps picture URLs in the
            // cache that ModelCacheEventConsumer clears.
            builder.RegisterType<WidgetsMetroCarouselController>()
               .WithParameter(ResolvedParameter.ForNamed<ICacheManager>("albelio_cache_static"));
        }

        public int Order
        {
            get { return 2; }
        }
    }
}

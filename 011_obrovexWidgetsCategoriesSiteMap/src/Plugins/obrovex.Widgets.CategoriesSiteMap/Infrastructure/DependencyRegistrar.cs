/*
 * Registers the admin controller with Autofac so that its ICacheManager parameter receives the
 * instance registered under the static name rather than an unnamed one. Order 1 sets this
 * registrar's position among the others.
 */
using Autofac;
using Autofac.Core;
using obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Controllers;
using Albelio.Core.Caching;
using Albelio.Core.Infrastructure;
using Albelio.Core.Infrastructure.DependencyManagement;

namespace obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Infrastructure
{
    public class DependencyRegistrar : IDependencyRegistrar
    {
        public void Register(ContainerBuilder builder, ITypeFinder typeFinder)
        {
            builder.RegisterType<CategoriesSiteMapAdminController>().WithParameter(ResolvedParameter.ForNamed<ICacheManager>("albelio_cache_static"));
        }

        public int Order
        {
            get { return 1; }
        }
    }
}

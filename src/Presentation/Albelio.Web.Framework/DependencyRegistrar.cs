using System.IO;
using System.Linq;
using System.Web;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Configuration;
using Albelio.Core.Data;
using Albelio.Core.Infrastructure;
using Albelio.Core.Infrastructure.DependencyManagement;
using Albelio.Core.Plugins;
using Albelio.Data;
using Albelio.Services.Authentication;
using Albelio.Services.Configuration;
using Albelio.Services.Events;
using Albelio.Services.Logging;
using Albelio.Services.Tasks;
using Albelio.Stubs.Authentication;
using Albelio.Stubs.Data;
using Autofac;
using Autofac.Builder;
using Autofac.Integration.Mvc;

namespace Albelio.Web.Framework
{
    /// <summary>
    /// Registers the platform's services, the program's services and model factories, and the controllers
    /// </summary>
    public class DependencyRegistrar : IDependencyRegistrar
    {
        public virtual void Register(ContainerBuilder builder, ITypeFinder typeFinder)
        {
            var assemblies = typeFinder.GetAssemblies().ToArray();

            //controllers
            builder.RegisterControllers(assemblies);

            //data: SQL Server can't be had here, the JSON data replacement (stubs/) stands in for it
            builder.Register<IDbContext>(c => new JsonDbContext(CommonHelper.MapPath("~/App_Data/Data"))).SingleInstance();
            builder.RegisterGeneric(typeof(EfRepository<>)).As(typeof(IRepository<>)).InstancePerLifetimeScope();

            //HTTP context (outside a request, e.g. at the start, one of no request)
            builder.Register(c => new HttpContextWrapper(HttpContext.Current ??
                    new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null))))
                .As<HttpContextBase>().InstancePerLifetimeScope();

            builder.RegisterType<MemoryCacheManager>().As<ICacheManager>().Named<ICacheManager>("albelio_cache_static").SingleInstance();
            builder.RegisterType<WebWorkContext>().As<IWorkContext>().InstancePerLifetimeScope();
            builder.RegisterType<WebStoreContext>().As<IStoreContext>().InstancePerLifetimeScope();

            //sign-in: a stand-in (stubs/)
            builder.RegisterType<StandInAuthenticationService>().As<IAuthenticationService>().InstancePerLifetimeScope();

            builder.RegisterType<DefaultLogger>().As<ILogger>().InstancePerLifetimeScope();
            builder.RegisterType<Albelio.Web.Helpers.CommonHelper>().AsSelf().InstancePerLifetimeScope();

            //plug-ins
            foreach (var plugin in PluginManager.ReferencedPlugins)
                builder.RegisterType(plugin.PluginType).AsSelf().InstancePerLifetimeScope();

            //services, model factories and the route publisher: each class that implements I{its own name}
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => t.GetInterfaces().Any(i => i.Name == "I" + t.Name))
                .AsImplementedInterfaces()
                .InstancePerLifetimeScope();

            //settings: loaded from the Setting table
            foreach (var settingsType in typeFinder.FindClassesOfType<ISettings>())
                builder.RegisterCallback(registry => registry.Register(RegistrationBuilder
                    .ForDelegate(settingsType, (c, p) => c.Resolve<ISettingService>().LoadSetting(settingsType, c.Resolve<IStoreContext>().CurrentStore?.Id ?? 0))
                    .InstancePerLifetimeScope().CreateRegistration()));

            //scheduled tasks: each ITask, run by the task manager
            foreach (var task in typeFinder.FindClassesOfType<ITask>())
                builder.RegisterType(task).AsSelf().InstancePerLifetimeScope();

            //event consumers
            foreach (var consumer in typeFinder.FindClassesOfType(typeof(IConsumer<>)))
                builder.RegisterType(consumer)
                    .As(consumer.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IConsumer<>)).ToArray())
                    .InstancePerLifetimeScope();
        }

        public int Order => 0;
    }
}

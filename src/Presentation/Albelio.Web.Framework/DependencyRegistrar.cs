using System.Linq;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Configuration;
using Albelio.Core.Data;
using Albelio.Core.Infrastructure;
using Albelio.Core.Infrastructure.DependencyManagement;
using Albelio.Data;
using Albelio.Services.Authentication;
using Albelio.Services.Configuration;
using Albelio.Services.Events;
using Albelio.Stubs.Authentication;
using Albelio.Stubs.Data;
using Autofac;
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

            builder.RegisterType<MemoryCacheManager>().As<ICacheManager>().SingleInstance();
            builder.RegisterType<WebWorkContext>().As<IWorkContext>().InstancePerLifetimeScope();
            builder.RegisterType<WebStoreContext>().As<IStoreContext>().InstancePerLifetimeScope();

            //sign-in: a stand-in (stubs/)
            builder.RegisterType<StandInAuthenticationService>().As<IAuthenticationService>().InstancePerLifetimeScope();

            //services, model factories and the route publisher: each class that implements I{its own name}
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => t.GetInterfaces().Any(i => i.Name == "I" + t.Name))
                .AsImplementedInterfaces()
                .InstancePerLifetimeScope();

            //settings: loaded from the Setting table
            foreach (var settingsType in typeFinder.FindClassesOfType<ISettings>())
                builder.RegisterComponent(Autofac.Builder.RegistrationBuilder.CreateRegistration(Autofac.Builder.RegistrationBuilder.ForDelegate(settingsType,
                        (c, p) => c.Resolve<ISettingService>().LoadSetting(settingsType, c.Resolve<IStoreContext>().CurrentStore?.Id ?? 0))
                    .InstancePerLifetimeScope()));

            //event consumers
            foreach (var consumer in typeFinder.FindClassesOfType(typeof(IConsumer<>)))
                builder.RegisterType(consumer)
                    .As(consumer.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IConsumer<>)).ToArray())
                    .InstancePerLifetimeScope();
        }

        public int Order => 0;
    }
}

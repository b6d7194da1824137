/*
 * Builds the Autofac container. It loads plug-ins, registers the engine and the type finder, then
 * lets every IDependencyRegistrar found add its services in Order sequence. Resolve calls are
 * passed to the resulting ContainerManager, so Initialize must run before any of them.
 */
using System;
using System.Linq;
using Albelio.Core.Infrastructure.DependencyManagement;
using Albelio.Core.Plugins;
using Autofac;

namespace Albelio.Core.Infrastructure
{
    /// <summary>
    /// The engine: registers the services of every IDependencyRegistrar the type finder finds
    /// </summary>
    public class AlbelioEngine : IEngine
    {
        private readonly ITypeFinder _typeFinder;

        public AlbelioEngine(ITypeFinder typeFinder = null)
        {
            // When no finder is given, assemblies are scanned from the bin and Plugins folders.
            _typeFinder = typeFinder ?? new AppDomainTypeFinder();
        }

        public virtual ContainerManager ContainerManager { get; private set; }

        public virtual void Initialize()
        {
            //plug-ins (loaded before the start under a web host)
            PluginManager.Initialize();

            var builder = new ContainerBuilder();
            builder.RegisterInstance(this).As<IEngine>().SingleInstance();
            builder.RegisterInstance(_typeFinder).As<ITypeFinder>().SingleInstance();

            // Each registrar is made by its parameterless constructor and run from the lowest
            // Order up, so a later registrar's registration of the same service becomes Autofac's
            // default.
            var registrars = _typeFinder.FindClassesOfType<IDependencyRegistrar>()
                .Select(t => (IDependencyRegistrar)Activator.CreateInstance(t))
                .OrderBy(r => r.Order);
            foreach (var registrar in registrars)
                registrar.Register(builder, _typeFinder);

            ContainerManager = new ContainerManager(builder.Build());
        }

        public T Resolve<T>() where T : class
        {
            return ContainerManager.Resolve<T>();
        }

        public object Resolve(Type type)
        {
            return ContainerManager.Resolve(type);
        }

        public T[] ResolveAll<T>()
        {
            return ContainerManager.ResolveAll<T>();
        }
    }
}
